/*
 * Merges the meshes of enabled child renderers into one mesh per shared material and stops the
 * originals from rendering. Meshes are grouped by material in a hashtable; with a single material
 * the result goes on this object's own MeshFilter and renderer, otherwise one child object is
 * created per material. It runs once in Start, so children added later are not merged.
 */
using UnityEngine;
using System.Collections;
using System;

[AddComponentMenu("Mesh/Combine Children")]
public class CombineChildren : MonoBehaviour {
	public bool generateTriangleStrips = true;
	public bool castShadows = true;
	public bool receiveShadows = true;

	void Start () {
		MeshFilter[] filters = (MeshFilter[]) GetComponentsInChildren(typeof(MeshFilter));
		// Multiplying this inverse by each child's local-to-world matrix expresses child vertices
		// in this object's local space, which is where the combined mesh is drawn.
		Matrix4x4 pos = transform.worldToLocalMatrix;
		Hashtable materialToMesh = new Hashtable();
		for (int i=0;i<filters.Length;i++)
		{
			MeshFilter filter = filters[i];
			Renderer curRenderer  = filters[i].GetComponent<Renderer>();
			
			MeshCombineUtility.MeshInstance instance = new MeshCombineUtility.MeshInstance ();

			instance.mesh = filter.sharedMesh;
			if (curRenderer != null && curRenderer.enabled && instance.mesh != null)
			{
				instance.transform = pos * filter.transform.localToWorldMatrix;

				Material[] materials = curRenderer.sharedMaterials;
				for (int m=0;m<materials.Length;m++)
				{
					// Materials beyond the submesh count reuse the last submesh: three materials
					// on a two-submesh mesh map to submeshes 0, 1, 1.
					instance.subMeshIndex = System.Math.Min(m, instance.mesh.subMeshCount - 1);

					ArrayList objects = (ArrayList)materialToMesh[materials[m]];
					if (objects != null)
					{
						objects.Add(instance);
					}
					else 
					{
						objects = new ArrayList ();
						objects.Add(instance);
						materialToMesh.Add(materials[m], objects);
					}		
				}
				
				// The original stays in place but stops rendering, so its geometry is not drawn
				// twice.
				curRenderer.enabled = false;
			}
		}
		
		foreach (DictionaryEntry de in materialToMesh)
		{
			ArrayList elements = (ArrayList)de.Value;
			MeshCombineUtility.MeshInstance[] instances = (MeshCombineUtility.MeshInstance[])elements.ToArray(typeof(MeshCombineUtility.MeshInstance));
			
			if (materialToMesh.Count == 1)
			{
				if (GetComponent(typeof(MeshFilter)) == null)
					gameObject.AddComponent(typeof(MeshFilter));
				if (!GetComponent("MeshRenderer"))
					gameObject.AddComponent<MeshRenderer>();
					
				MeshFilter filter = (MeshFilter)GetComponent(typeof(MeshFilter));
				filter.mesh = MeshCombineUtility.Combine(instances, generateTriangleStrips);
				
				GetComponent<Renderer>().material = (Material)de.Key;
				GetComponent<Renderer>().enabled = true;
				GetComponent<Renderer>().castShadows = castShadows;
				GetComponent<Renderer>().receiveShadows = receiveShadows;
			}
			else
			{
				GameObject go = new GameObject("Combined mesh");
				go.transform.parent = transform;
				// An identity local transform keeps the combined vertices, already in parent
				// space, where they were.
				go.transform.localScale = Vector3.one;
				go.transform.localRotation = Quaternion.identity;
				go.transform.localPosition = Vector3.zero;
				go.AddComponent(typeof(MeshFilter));
				go.AddComponent<MeshRenderer>();
				go.GetComponent<Renderer>().material = (Material)de.Key;
				MeshFilter filter = (MeshFilter)go.GetComponent(typeof(MeshFilter));
				filter.mesh = MeshCombineUtility.Combine(instances, generateTriangleStrips);
			}
		}
	}
}
