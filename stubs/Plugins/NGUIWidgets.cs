// Stand-in for NGUI's widgets (UIWidget, UILabel, UISprite, UITexture), UIAtlas with its sprite data, and UIRoot.
using System.IO;
using UnityEngine;

public class UIWidget : MonoBehaviour {
	public class AnchorPoint {
		public float relative;
		public int absolute;
	}

	public AnchorPoint bottomAnchor = new AnchorPoint();
	public int width { get; set; } = 100;
	public int height { get; set; } = 100;
	public int depth { get; set; }
	public float alpha { get; set; } = 1f;
}

public class UILabel : UIWidget {
	public string text { get; set; } = "";
}

public class UISprite : UIWidget {
	public string spriteName { get; set; }
}

public class UITexture : UIWidget {
	public Texture mainTexture { get; set; }
}

public class UISpriteData {
	public string name;
	public string path;
}

/// <summary>The atlas holds a sprite wherever Assets/Resources has an image of that name.</summary>
public class UIAtlas : MonoBehaviour {
	static readonly string[] images = { ".png", ".jpg", ".jpeg", ".psd", ".tga", ".bmp" };

	public UISpriteData GetSprite(string name) {
		string root = Application.dataPath + "/Resources";
		if (string.IsNullOrEmpty(name) || !Directory.Exists(root)) return null;
		foreach (string file in Directory.EnumerateFiles(root, "*", SearchOption.AllDirectories)) {
			if (Path.GetFileNameWithoutExtension(file) == name && System.Array.IndexOf(images, Path.GetExtension(file).ToLowerInvariant()) >= 0)
				return new UISpriteData { name = name, path = file };
		}
		return null;
	}
}

/// <summary>Scales the UI so that manualHeight units fill the screen's height (2 world units).</summary>
public class UIRoot : MonoBehaviour {
	public int manualHeight = 1280;

	void Awake() {
		float s = 2f / manualHeight;
		transform.localScale = new Vector3(s, s, s);
	}
}
