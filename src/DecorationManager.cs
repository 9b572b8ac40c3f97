/*
 * Gathers decoration objects into the ContainerDecoration builder, merges them with Build, and
 * takes them apart with Reset, which calls Disjoin and then removes and destroys children under
 * the builder. Start must run before Add, since it creates the list and finds the builder.
 */
using UnityEngine;
using System.Collections.Generic;

public class DecorationManager : MonoBehaviour
{
	SpriteBuilder builder;

	List<DecorationBehaviour> decorations;

	#region Start
	void Start()
	{
		builder = GameObject.Find("ContainerDecoration").GetComponent<SpriteBuilder>();

		decorations = new List<DecorationBehaviour>();
	}
	#endregion

	#region Update
	void Update()
	{
	}
	#endregion

	public void Add(GameObject obj)
	{
		DecorationBehaviour behaviour = obj.GetComponent<DecorationBehaviour>();

		decorations.Add(behaviour);
		builder.AddObject(obj);
	}

	public void Build()
	{
		Debug.Log("Build decorations");

		builder.Join(-0.4f);

		// renderer.material gives the container its own material instance, so the shader swap
		// leaves other users of the original material unchanged.
		Shader newShader = Shader.Find("Custom/DecorationShader");
		GameObject decor = GameObject.Find("ContainerDecoration");
		decor.renderer.material.shader = newShader;
	}

	public void Reset()
	{
		Debug.Log("Reset decorations");

		builder.Disjoin();

		Transform parent = builder.gameObject.transform;
		int count = parent.GetChildCount();

		for(int i = 0; i < count; i++)
		{
			GameObject child = parent.GetChild(0).gameObject;
			builder.RemoveObject(child);
			
			Object.Destroy(child);
		}
	}
}
