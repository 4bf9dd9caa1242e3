// Stand-in for the Unity engine's UI components: Graphic, Image, Text, Selectable, Button and
// Scrollbar, and UnityEvent for the button's listeners. Nothing is drawn; each keeps what is set.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		readonly List<UnityAction> persistent = new List<UnityAction>();
		readonly List<UnityAction> runtime = new List<UnityAction>();

		/// <summary>A listener wired in the scene itself; RemoveAllListeners leaves it in place.</summary>
		public void AddPersistentListener(UnityAction call) => persistent.Add(call);

		public void AddListener(UnityAction call) => runtime.Add(call);

		public void RemoveAllListeners() => runtime.Clear();

		public void Invoke()
		{
			foreach (UnityAction call in persistent.ToArray())
			{
				call();
			}
			foreach (UnityAction call in runtime.ToArray())
			{
				call();
			}
		}
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Graphic : Behaviour
	{
		[NonSerialized] CanvasRenderer renderer;

		public Color color = Color.white;
		public bool raycastTarget = true;

		public CanvasRenderer canvasRenderer => renderer ?? (renderer = new CanvasRenderer());

		/// <summary>
		/// The fade moves only when CanvasRenderer.Advance runs, not on its own as Unity's tween
		/// does.
		/// </summary>
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => canvasRenderer.Fade(alpha, duration, ignoreTimeScale);
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Selectable : Behaviour
	{
		[NonSerialized] Image target;

		public bool interactable = true;

		public Image image
		{
			get => target ?? GetComponent<Image>();
			set => target = value;
		}
	}

	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent { }

		[NonSerialized] ButtonClickedEvent clicked;

		public ButtonClickedEvent onClick => clicked ?? (clicked = new ButtonClickedEvent());

		public void OnPointerClick(PointerEventData eventData)
		{
			if (interactable && isActiveAndEnabled)
			{
				onClick.Invoke();
			}
		}
	}

	public class Scrollbar : Selectable
	{
		public float value;
	}
}
