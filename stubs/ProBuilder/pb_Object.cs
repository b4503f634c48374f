// Stand-in for ProBuilder's editable mesh (pb_Object; pb_Face and pb_IntArray in ProBuilder2.Common):
// vertices in faces of four, vertex colours and face materials, built into a Mesh by ToMesh.
using System.Linq;
using UnityEngine;
using ProBuilder2.Common;

namespace ProBuilder2.Common
{
	public class pb_Face
	{
		public int[] indices;
		public Material material;
	}

	/// <summary>The indices of vertices that share one position.</summary>
	public class pb_IntArray
	{
		public int[] array;
	}
}

public class pb_Object : MonoBehaviour
{
	public Vector3[] vertices;
	public pb_Face[] faces;
	public pb_IntArray[] sharedIndices;
	public Color[] colors;
	public Mesh mesh;

	/// <summary>A new object whose every four points are one face.</summary>
	public static pb_Object CreateInstanceWithPoints(Vector3[] points)
	{
		GameObject g = new GameObject("pb_Object");
		pb_Object pb = g.AddComponent<pb_Object>();
		pb.vertices = points;
		pb.faces = Enumerable.Range(0, points.Length / 4).Select(f => new pb_Face { indices = Enumerable.Range(f * 4, 4).ToArray() }).ToArray();
		pb.sharedIndices = Enumerable.Range(0, points.Length).GroupBy(i => (points[i].x, points[i].y, points[i].z)).Select(s => new pb_IntArray { array = s.ToArray() }).ToArray();
		pb.colors = Enumerable.Repeat(new Color(1f, 1f, 1f), points.Length).ToArray();
		pb.ToMesh();
		return pb;
	}

	public void SetColors(Color[] newColors) { colors = newColors; }

	public void SetFaceColor(pb_Face face, Color color)
	{
		foreach (int i in face.indices) colors[i] = color;
	}

	public void SetFaceMaterial(pb_Face face, Material material) { face.material = material; }

	public void ToMesh() { mesh = new Mesh { name = name, vertices = vertices }; }

	public void Refresh() { mesh.colors = (Color[])colors.Clone(); }
}
