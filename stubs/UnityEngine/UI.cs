// Stand-in for Unity's uGUI (UnityEngine.UI, EventSystems, Events) and CanvasGroup: plain components holding their values.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>
    /// These UI types only hold values. A UnityEvent runs its inspector calls by reflection and
    /// then its listeners. A Text raises TextChanged on each real change and stores null as empty.
    /// </summary>
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>A call set in the inspector: a public method, by name, of the target (a GameObject: of its component that has it).</summary>
    [Serializable]
    public class PersistentCall
    {
        public Object m_Target;
        public string m_MethodName;
    }

    [Serializable]
    public class UnityEvent
    {
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveAllListeners() => calls.Clear();
        public int GetPersistentEventCount() => m_PersistentCalls.Count;
        public Object GetPersistentTarget(int index) => m_PersistentCalls[index].m_Target;
        public string GetPersistentMethodName(int index) => m_PersistentCalls[index].m_MethodName;

        public void Invoke()
        {
            foreach (var p in m_PersistentCalls)
            {
                // A GameObject target resolves to its first component that has a public
                // parameterless method of that name.
                Object target = p.m_Target is GameObject g ? Array.Find(g.GetComponents<Component>(), c => c.GetType().GetMethod(p.m_MethodName, Type.EmptyTypes) != null) : p.m_Target;
                if (target) target.GetType().GetMethod(p.m_MethodName, Type.EmptyTypes).Invoke(target, null);
            }
            foreach (UnityAction c in calls.ToArray()) c();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public class Text : Graphic
    {
        /// <summary>Raised when a Text's text really changes (the host prints it).</summary>
        public static event Action<Text, string> TextChanged;
        string m_Text = "";
        public string text
        {
            get => m_Text;
            set
            {
                value ??= "";
                if (m_Text == value) return;
                m_Text = value;
                TextChanged?.Invoke(this, value);
            }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        float m_FillAmount = 1f;
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp(value, 0f, 1f); }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class InputField : Selectable
    {
        public string text = "";
        /// <summary>Set by ActivateInputField: the field has the caret and the keyboard is up.</summary>
        public bool isFocused { get; private set; }
        public void ActivateInputField() { isFocused = true; }
    }
}
