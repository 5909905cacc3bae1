// Stand-in for 2D Toolkit 1.x (tk2dBaseSprite, tk2dSprite, tk2dAnimatedSprite, tk2dTextMesh).
// Nothing is drawn: a sprite keeps its sprite id and colour, and a text mesh prints its text on
// Commit, as a player would read it.
using System.Collections.Generic;
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
	// Sprite ids the game tests as numbers: s_touch_handler takes spriteId == 2 for the level lock
	// that s_level_lock sets by GetSpriteIdByName("lock-level"). Every other name gets an id of its
	// own on first use, counting from 1 and skipping these; 0 is the id of a sprite nobody set.
	private static readonly Dictionary<string, int> spriteIds = new Dictionary<string, int>
	{
		{ "lock-level", 2 },
	};
	private static int nextSpriteId = 1;

	public int spriteId;

	public Color color = new Color(1, 1, 1, 1);

	public int GetSpriteIdByName(string name)
	{
		int id;
		if (!spriteIds.TryGetValue(name, out id))
		{
			while (spriteIds.ContainsValue(nextSpriteId))
			{
				nextSpriteId++;
			}
			id = nextSpriteId++;
			spriteIds.Add(name, id);
		}
		return id;
	}
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dAnimatedSprite : tk2dSprite
{
	public void Play()
	{
	}

	public void Play(int clipId)
	{
	}

	public void PlayFromFrame(int frame)
	{
	}

	public void Stop()
	{
	}
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";

	public Color color = new Color(1, 1, 1, 1);

	public TextAnchor anchor;

	public Vector3 scale = new Vector3(1, 1, 1);

	public float Spacing;

	public float LineSpacing;

	// The number of characters the mesh can show. 0 (never set by the code) shows the whole text.
	public int maxChars;

	// Prints the text as it now shows: "text <path>: <text>", with line breaks written as \n.
	public void Commit()
	{
		string shown = text ?? "";
		if (maxChars > 0 && shown.Length > maxChars)
		{
			shown = shown.Substring(0, maxChars);
		}
		Engine.Print("text " + Engine.PathOf(gameObject) + ": " + shown.Replace("\r\n", "\\n").Replace("\n", "\\n"));
	}
}
