/*
 * Loads six plane materials from Resources at Start and shows the one matching the current world
 * theme; SwitchTheme can be called again later to change it.
 */
using System;
using UnityEngine;

public class BackgroundBehaviour : MonoBehaviour {
	
	private const string MATERIAL_CATALOG = "Materials/Plane/";
	
	private Material[] materials;
	
	private String[] MATERIAL_NAMES = 
		new String[] {"plane1", "plane2", "plane3", "plane4", "plane5", "plane6"};

	private void Start () {
		materials = LoadMaterials(MATERIAL_CATALOG, MATERIAL_NAMES);
		SwitchTheme(WorldManager.Instance.CurrTheme);
	}
	
	private void Update () {
		
	}
	
	/// <summary>
	/// Themes count from one: theme 1 selects plane1 at index 0, and a value of 0 or above 6 falls
	/// outside the array and throws.
	/// </summary>
	public void SwitchTheme (WorldTheme theme) {
		int index = ((int) theme) - 1;
		renderer.sharedMaterial = materials[index];
	}
	
	private Material[] LoadMaterials (String catalog, String[] names) {
		Material[] materials = new Material[names.Length];
		for (int i = 0; i < names.Length; i++) {
			materials[i] = Resources.Load(catalog + names[i]) as Material;
		}
		return materials;
	}
}
