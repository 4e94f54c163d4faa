using System.Collections;
using IxlaVel.Gaming.Engine;
using UnityEngine;

/// <summary>
/// The WaitScene's script: every scene change goes through WaitScene with KGS.NextScene set, and
/// this loads it, first waiting for a ghost download in flight when ghost files are wanted.
/// </summary>
public class WaitScene : MonoBehaviour
{
    IEnumerator Start()
    {
        while (MultiPlayerMenuNew.IsDownLoadGhostFiles && _PGS.IsDownLoadingFile)
        {
            yield return null;
        }
        Application.LoadLevel(KGS.NextScene);
    }
}
