/*
 * Wraps the few steps each kind of object needs so the scene and prefab builders make it in one
 * call: every maker goes through Node to create and parent it, the UI makers add a RectTransform,
 * and the widget makers set their Image as the control's target graphic. Inactive hands back its
 * argument so it can wrap any other maker.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameHostProgram
{
    /// <summary>
    /// Small makers of the objects the scene and prefab builders lay out, as an editor would.
    /// </summary>
    public static class Build
    {
        public static GameObject Node(string name, Transform parent)
        {
            GameObject go = new GameObject(name);
            if (parent != null)
            {
                // Passing false keeps the new object's local position, rotation and scale as given
                // rather than preserving a world placement, so children start at the parent's
                // origin.
                go.transform.SetParent(parent, false);
            }
            return go;
        }

        public static GameObject Ui(string name, Transform parent)
        {
            GameObject go = Node(name, parent);
            go.AddComponent<RectTransform>();
            return go;
        }

        public static T Add<T>(string name, Transform parent) where T : Component
        {
            return Node(name, parent).AddComponent<T>();
        }

        public static Text Text(string name, Transform parent, string text = "")
        {
            Text label = Ui(name, parent).AddComponent<Text>();
            label.text = text;
            return label;
        }

        public static Image Image(string name, Transform parent)
        {
            return Ui(name, parent).AddComponent<Image>();
        }

        public static Button Button(string name, Transform parent, string label = null)
        {
            GameObject go = Ui(name, parent);
            Image image = go.AddComponent<Image>();
            Button button = go.AddComponent<Button>();
            button.targetGraphic = image;
            if (label != null)
            {
                // The label is a child named after the button plus "Text"; a null label makes
                // none, but an empty string still makes one.
                Text(name + "Text", go.transform, label);
            }
            return button;
        }

        public static Toggle Toggle(string name, Transform parent, bool isOn = false)
        {
            GameObject go = Ui(name, parent);
            Image image = go.AddComponent<Image>();
            Toggle toggle = go.AddComponent<Toggle>();
            toggle.targetGraphic = image;
            toggle.isOn = isOn;
            return toggle;
        }

        public static GameObject Inactive(GameObject go)
        {
            go.SetActive(false);
            return go;
        }
    }
}
