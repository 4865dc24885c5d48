/*
 * Keeps a static registry of enabled tagged objects; Collect empties the given list and fills it
 * with one NavMesh build source per registered object, built from its MeshFilter's shared mesh and
 * its world matrix.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class NavMeshSourceTag : MonoBehaviour
{
	static readonly List<NavMeshSourceTag> _tags = new List<NavMeshSourceTag>();

	void OnEnable()
	{
		_tags.Add(this);
	}

	void OnDisable()
	{
		_tags.Remove(this);
	}

	public static void Collect(ref List<NavMeshBuildSource> sources)
	{
		sources.Clear();
		foreach (var tag in _tags)
			sources.Add(new NavMeshBuildSource { sourceObject = tag.GetComponent<MeshFilter>().sharedMesh, transform = tag.transform.localToWorldMatrix });
	}
}
