// Stand-in for the two 2D Toolkit classes the scripts use: a text label with an estimated size
// (20 units per character, 30 per line) and a sprite with a scale. Nothing is drawn.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
    public string text = "";
    public Color color = Color.white;

    public Bounds GetEstimatedMeshBoundsForString(string str)
    {
        string[] lines = (str ?? "").Split('\n');
        int longest = 0;
        foreach (string l in lines) if (l.Length > longest) longest = l.Length;
        Vector3 size = new Vector3(20f * longest, 30f * lines.Length, 0);
        // Anchored at the upper left: the text runs right and down from the origin.
        return new Bounds(new Vector3(size.x / 2, -size.y / 2, 0), size);
    }
}

public class tk2dSprite : MonoBehaviour
{
    public Vector3 scale = Vector3.one;
}
