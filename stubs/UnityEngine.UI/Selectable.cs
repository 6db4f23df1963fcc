// Stands in for the Unity engine's UnityEngine.UI controls (Selectable, Button, InputField,
// Dropdown, Scrollbar). No input reaches them from a screen: the host clicks a Button with Press(),
// and sets field values the way a user would type or drag them.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Selectable : MonoBehaviour
	{
		[SerializeField] Graphic m_TargetGraphic;
		[SerializeField] bool m_Interactable = true;

		/// <summary>The target graphic as an Image; when none was set, the Image on this object
		/// (what the editor wires when the component is added).</summary>
		public Image image
		{
			get => m_TargetGraphic != null ? m_TargetGraphic as Image : GetComponent<Image>();
			set => m_TargetGraphic = value;
		}

		public bool interactable { get => m_Interactable; set => m_Interactable = value; }

		protected bool IsActiveAndInteractable() => m_Interactable && isActiveAndEnabled;
	}

	public class Button : Selectable
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

		/// <summary>For the host: a click. Like a real one it does nothing unless the button is
		/// interactable, enabled and active in the hierarchy. Returns whether onClick ran.</summary>
		public bool Press()
		{
			if (!IsActiveAndInteractable()) return false;
			m_OnClick.Invoke();
			return true;
		}
	}

	public class InputField : Selectable
	{
		[SerializeField] string m_Text = "";

		public string text { get => m_Text; set => m_Text = value ?? ""; }
	}

	public class Dropdown : Selectable
	{
		[Serializable]
		public class OptionData
		{
			[SerializeField] string m_Text;
			[SerializeField] Sprite m_Image;

			public OptionData() { }

			public string text { get => m_Text; set => m_Text = value; }
			public Sprite image { get => m_Image; set => m_Image = value; }
		}

		[SerializeField] List<OptionData> m_Options = new List<OptionData>();
		[SerializeField] int m_Value;

		public List<OptionData> options { get => m_Options; set => m_Options = value; }

		/// <summary>Clamped to the option indexes, as in Unity.</summary>
		public int value
		{
			get => m_Value;
			set => m_Value = m_Options.Count == 0 ? 0 : Mathf.Clamp(value, 0, m_Options.Count - 1);
		}

		public void ClearOptions() { m_Options.Clear(); m_Value = 0; }

		public void AddOptions(List<OptionData> options) => m_Options.AddRange(options);
	}

	public class Scrollbar : Selectable
	{
		[Serializable]
		public class ScrollEvent : UnityEvent<float> { }

		[SerializeField] float m_Value;
		[SerializeField] ScrollEvent m_OnValueChanged = new ScrollEvent();

		public ScrollEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

		/// <summary>0..1; a change calls onValueChanged, as dragging the handle does.</summary>
		public float value
		{
			get => m_Value;
			set
			{
				float v = Mathf.Clamp01(value);
				if (v == m_Value) return;
				m_Value = v;
				m_OnValueChanged.Invoke(v);
			}
		}
	}
}
