// Stand-in for Unity's UI (UnityEngine.UI). Nothing is drawn: each control keeps its values and
// raises its events; the host's "show" reads them.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic { }

	public class RawImage : Graphic
	{
		public Texture texture;
	}

	public class Button : MonoBehaviour
	{
		public UnityEvent onClick = new UnityEvent();
	}

	public class Slider : MonoBehaviour
	{
		public UnityEvent<float> onValueChanged = new UnityEvent<float>();
		float min, max = 1, current;

		public float minValue
		{
			set
			{
				min = value;
				this.value = current;
			}
		}

		public float maxValue
		{
			set
			{
				max = value;
				this.value = current;
			}
		}

		/// <summary>Kept between minValue and maxValue; a change raises onValueChanged.</summary>
		public float value
		{
			get { return current; }
			set
			{
				float clamped = Mathf.Clamp(value, min, max);
				if (clamped == current)
					return;
				current = clamped;
				onValueChanged.Invoke(current);
			}
		}
	}

	public class Dropdown : MonoBehaviour
	{
		public UnityEvent<int> onValueChanged = new UnityEvent<int>();
		int current;

		/// <summary>A change raises onValueChanged.</summary>
		public int value
		{
			get { return current; }
			set
			{
				if (value == current)
					return;
				current = value;
				onValueChanged.Invoke(current);
			}
		}
	}

	public class ScrollRect : MonoBehaviour
	{
		public float verticalNormalizedPosition;
	}
}
