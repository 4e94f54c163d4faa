// Stand-in for ex2D's exSpriteFont: a text sprite that holds its text and draws nothing.
using UnityEngine;

public class exSpriteFont : MonoBehaviour
{
    public string text = string.Empty;
}
