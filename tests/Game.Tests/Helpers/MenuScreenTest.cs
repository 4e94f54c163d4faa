// The main menu's screens as the MainMenu scene holds them: each screen's script sits on its panel
// with the objects it is given in the inspector or finds by name (tab labels, panels, texts).
using System;
using IxlaVel.Gaming.Engine;
using UnityEngine;

namespace Game.Tests
{
    public abstract class MenuScreenTest : MenuSceneTest
    {
        /// <summary>
        /// Puts a screen's script on its panel as the scene wakes it: the panel goes inactive, the
        /// script and its objects are added and set up, then the panel wakes.
        /// </summary>
        protected static T AddScreen<T>(string panel, Action<T, Transform> setUp) where T : MonoBehaviour
        {
            GameObject go = GameObject.Find(panel);
            go.SetActive(false);
            T screen = go.AddComponent<T>();
            setUp(screen, go.transform);
            go.SetActive(true);
            return screen;
        }

        /// <summary>An object under the parent at local x, with the given components.</summary>
        protected static GameObject Child(Transform parent, string name, float x = 0, params Type[] components)
        {
            return Build(name, go =>
            {
                go.transform.localPosition = new Vector3(x, 0, 0);
                foreach (Type c in components) go.AddComponent(c);
            }, parent);
        }

        /// <summary>Tab labels in a row under the top panel, as the screens find them by name.</summary>
        protected static void Labels(Transform parent, params string[] names)
        {
            for (int i = 0; i < names.Length; i++) Child(parent, names[i], 2 * i - 2, typeof(TextMesh));
        }

        protected static TextMesh Text(string name) { return GameObject.Find(name).GetComponent<TextMesh>(); }

        /// <summary>Posts what a knob or other scene object sends with a data table.</summary>
        protected static void Post(string notification, object data)
        {
            NotificationCentre.Me.PostNotification(new Notification(null, notification, data));
        }

        protected static SettingsMenu AddSettingsMenu()
        {
            return AddScreen<SettingsMenu>("SettingsMenu", (s, panel) =>
            {
                s.TopPanel = Child(panel, "SettingsTopPanel");
                Labels(s.TopPanel.transform, "AudioText", "ControlsText", "DataText");
                s.ArrowPointer = Child(s.TopPanel.transform, "SettingsArrow").transform;
                s.AudioPanel = Child(panel, "AudioPanel");
                s.ControlsPanel = Child(panel, "ControlsPanel");
                s.DataPanel = Child(panel, "DataPanel");
                Transform controls = s.ControlsPanel.transform;
                s.Control1 = Child(controls, "Control1", -3).transform;
                s.Control2 = Child(controls, "Control2", -1).transform;
                s.Control3 = Child(controls, "Control3", 1).transform;
                s.Control4 = Child(controls, "Control4", 3).transform;
                s.SelectedControl = Child(controls, "SelectedControl").transform;
            });
        }

        protected static StoreMenu AddStoreMenu()
        {
            return AddScreen<StoreMenu>("StoreMenu", (s, panel) =>
            {
                s.TopPanel = Child(panel, "StoreTopPanel");
                for (int i = 1; i <= 5; i++) Child(s.TopPanel.transform, "Purchase" + i + "text", i, typeof(TextMesh));
            });
        }

        /// <summary>The help screen, with its scroll camera and a ScrollCollider over the left half
        /// of the screen (seen from the main camera once the panel is at x 0).</summary>
        protected static HelpMenu AddHelpMenu()
        {
            return AddScreen<HelpMenu>("HelpMenu", (h, panel) =>
            {
                h.TopPanel = Child(panel, "HelpTopPanel");
                Labels(h.TopPanel.transform, "ManualText", "CreditsText", "AboutText");
                h.ArrowPointer = Child(h.TopPanel.transform, "HelpArrow").transform;
                h.BottomPanel = Child(panel, "HelpBottomPanel");
                h.ManualObj = Child(panel, "Manual");
                h.CreditObj = Child(panel, "Credits");
                h.AboutObj = Child(panel, "About");
                h.ScrollCamera = Child(panel, "ScrollCamera").transform;
                Build("ScrollCollider", go =>
                {
                    go.transform.localPosition = new Vector3(-5, 0, 10);
                    go.transform.localScale = new Vector3(10, 12, 1);
                    go.AddComponent<Collider>();
                }, panel);
            });
        }
    }
}
