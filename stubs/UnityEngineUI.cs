// Plain stand-in for Unity's UI: Text and Image, whose changes are printed as screen lines.
namespace UnityEngine.UI
{
	public class Text : Label
	{
	}

	public class Image : Component
	{
		bool isEnabled = true;
		public float fillAmount = 1;

		public bool enabled {
			get { return isEnabled; }
			set {
				if (value != isEnabled) {
					Engine.Screen ("image " + gameObject.name + (value ? " on" : " off"));
				}
				isEnabled = value;
			}
		}
	}
}
