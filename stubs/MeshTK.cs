// Small replacement for MeshTK, a mesh-tools asset: merges the meshes below an object into one.
using System.Collections.Generic;
using UnityEngine;

namespace MeshTK
{
	public static class CombineTools
	{
		/// <summary>
		/// Merges every MeshFilter mesh below go into one mesh on go's own MeshFilter (added if
		/// missing), in go's space.
		/// </summary>
		public static void CombineChildren(GameObject go)
		{
			List<Vector3> vertices = new List<Vector3>();
			List<int> triangles = new List<int>();
			Quaternion toLocal = Quaternion.Inverse(go.transform.rotation);
			foreach (MeshFilter filter in go.GetComponentsInChildren<MeshFilter>())
			{
				if (filter.gameObject == go || filter.sharedMesh == null)
					continue;
				int start = vertices.Count;
				foreach (Vector3 v in filter.sharedMesh.vertices)
					vertices.Add(toLocal * (filter.transform.position + filter.transform.rotation * v - go.transform.position));
				foreach (int index in filter.sharedMesh.triangles)
					triangles.Add(start + index);
			}
			MeshFilter own = go.GetComponent<MeshFilter>();
			if (own == null)
				own = go.AddComponent<MeshFilter>();
			own.sharedMesh = new Mesh { name = go.name, vertices = vertices.ToArray(), triangles = triangles.ToArray() };
		}
	}
}
