// The race menu's part of the MainMenu scene, as the scene holds it: the RaceMenu panel's script
// with its pickers, arrows, race pointers, texts and lock objects, the league text buttons, and the
// video kart offer with its tint screen; a texture for every kart and for Track1-Track12.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using IxlaVel.Gaming.Engine;
using UnityEngine;

namespace Game.Tests
{
    public abstract class RaceMenuScene : MenuSceneTest
    {
        protected static readonly Color Grey = new Color(.57254905f, .5921569f, .6039216f, 1), Red = new Color(0.9254902f, 0.22745098f, 0.19607843f, 1f);
        protected readonly List<Texture2D> Karts = Textures(5), Tracks = Textures(12);
        protected RaceMenu Races;
        protected NotificationVideo Offer;
        protected GameObject TintScreen;

        /// <summary>
        /// Builds the MainMenu scene with the race menu and the video offer, lets the test change the
        /// saved progress before they start, then opens the race menu as its button does.
        /// </summary>
        protected void OpenRaceMenu(Action<PlayerPreferance> progress = null)
        {
            OpenMainMenuScene();
            GameObject panel = GameObject.Find("RaceMenu");
            panel.SetActive(false);
            for (int i = 1; i <= 4; i++)
            {
                int x = i;
                Build("League" + i + "TextButton", go => { go.transform.localPosition = new Vector3(x, 0, 0); go.AddComponent<TextMesh>(); }, panel.transform);
            }
            Races = panel.AddComponent<RaceMenu>();
            FillInspector(Races);
            Races.BottomPanel.transform.localPosition = new Vector3(0, -3, 0);
            Races.KartTextures = Karts;
            Races.TrackTextures = Tracks;
            panel.SetActive(true);
            TintScreen = Make("TintScreen", typeof(Renderer));
            Offer = BuildOffer();
            if (progress != null) progress(_PGS.PlayerProgress);
            Run(0.1f);
            Press("OpenRaceMenu");
            Run(1);
        }

        /// <summary>The video kart offer; its texture list holds the karts it can offer, 1 to 4.</summary>
        protected NotificationVideo BuildOffer()
        {
            NotificationVideo offer = null;
            Build("NotificationVideo", go =>
            {
                offer = go.AddComponent<NotificationVideo>();
                FillInspector(offer);
                offer.KartTextures = Karts.Skip(1).ToList();
                Build("KartTextVideo", text => text.AddComponent<TextMesh>(), go.transform);
            });
            return offer;
        }

        /// <summary>Gives each Renderer, TextMesh and GameObject field of a script a child object of
        /// the field's name, as the inspector links the scene's objects.</summary>
        protected static void FillInspector(MonoBehaviour script)
        {
            foreach (FieldInfo field in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                Type type = field.FieldType;
                if (type != typeof(Renderer) && type != typeof(TextMesh) && type != typeof(GameObject)) continue;
                GameObject child = Build(field.Name, go => { if (type != typeof(GameObject)) go.AddComponent(type); }, script.transform);
                field.SetValue(script, type == typeof(GameObject) ? (object)child : child.GetComponent(type));
            }
        }

        protected static string KartVideoText { get { return GameObject.Find("KartTextVideo").GetComponent<TextMesh>().text; } }

        static List<Texture2D> Textures(int count)
        {
            return Enumerable.Range(0, count).Select(i => new Texture2D(1, 1)).ToList();
        }
    }
}
