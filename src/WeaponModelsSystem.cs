/*
 * Shows a weapon's attachment models from a list of WDataElement selections. In prebuilt mode,
 * each element name maps to an ElementClass, and the chosen child model is enabled and recoloured.
 * In generator mode, new ProBuilder objects are built from WeaponGenerator vertex data, placed
 * under the element's parent, given the shared skin material, and destroyed when replaced.
 * SetWeapon first hides and forgets the previous models, then shows the new set. GenerateWeapon
 * makes a random selection with the same odds rules as WeaponGenerator.ElementsGenerator, but
 * using this component's own elements and colors.
 */
using UnityEngine;
using System.Collections.Generic;
using ProBuilder2.Common;

public class WeaponModelsSystem : MonoBehaviour
{
	[System.Serializable]
	public class ElementClass
	{
		public string name;
		public Transform parent;
		public GameObject[] models;
		/// <summary>
		/// Both values are percent chances from 1 to 100.
		/// </summary>
		[Range(1, 100)] public int rate = 100;
		[Range(1, 100)] public int rateColor = 10;
	}

	public WeaponData.WView weapon;
	public bool generator;
	public List<ElementClass> elements = new List<ElementClass>();
	public Color[] colors;
	
	private List<WeaponData.WDataElement> selectElements = new List<WeaponData.WDataElement>();
	private List<WeaponData.WModelsData> modelsData = new List<WeaponData.WModelsData>();
	public bool isStartGenerate;
	
	private List<GameObject> activeModels = new List<GameObject>();
	private int selectColor;

	void Start()
	{
		if (isStartGenerate)
		{
			GenerateWeapon();
		}
	}

	/// <summary>
	/// Disabling also forgets the tracked models, so the next SetWeapon starts from an empty list;
	/// parts built in generator mode are destroyed then.
	/// </summary>
	public void ActiveModels(bool f)
	{
		for (int i = 0; i < activeModels.Count; i++)
		{
			activeModels[i].SetActive(f);
			if (!f && generator) Destroy(activeModels[i]);
		}

		if (!f)
		{
			activeModels.Clear();
		}
	}

	[ContextMenu("Deactive Weapon")]
	void DeactiveModels()
	{
		ActiveModels(false);
	}

	[ContextMenu("Set Parents")]
	void SetParents()
	{
		for (int i = 0; i < elements.Count; i++)
		{
			// Takes the parent of each element's first model, so every element needs at least one
			// model.
			elements[i].parent = elements[i].models[0].transform.parent;
		}
	}

	[ContextMenu("GenerateWeapon")]
	public void GenerateWeapon()
	{
		selectElements.Clear();

		for (int i = 0; i < elements.Count; i ++)
		{
			// This is the same percent test as WeaponGenerator, so a rate of 100 always passes.
			if (Random.value * 100f <= elements[i].rate)
			{
				WeaponData.WDataElement q = new WeaponData.WDataElement();
				q.name = elements[i].name;
				q.model = Random.Range(0, elements[i].models.Length);

				if (i == 0)
				{
					q.color = Random.Range(0, colors.Length);
					selectColor = q.color;
				}
				else if (elements[i].rateColor >= Random.value * 100f)
				{
					q.color = Random.Range(0, colors.Length);
				}
				else
				{
					q.color = selectColor;
				}

				selectElements.Add(q);
			}
		}

		SetWeapon(selectElements);
	}

	public void SetWeapon(List<WeaponData.WDataElement> q)
	{
		ActiveModels(false);

		if (generator)
		{
            GeneratorWeapon(q);
		}
		else
		{
			for (int i = 0; i < q.Count; i ++)
			{
				ElementClass e = GetElement(q[i].name);
				// Prebuilt models are reused rather than copied. The index picks which child is
				// shown, every face gets the chosen colour, and ToMesh followed by Refresh
				// rebuilds the mesh.
				activeModels.Add(e.models[q[i].model]);
				pb_Object p = e.models[q[i].model].GetComponent<pb_Object>();
				foreach (pb_Face f in p.faces)
				{
					p.SetFaceColor(f, colors[q[i].color]);
				}
				p.ToMesh();
				p.Refresh();
			}
		}

		ActiveModels(true);
	}

	private ElementClass GetElement(string n)
	{
		for (int i = 0; i < elements.Count; i++)
		{
			if (elements[i].name == n) 
			{
				return elements[i];
			}
		}
		return null;
	}

    public void GeneratorWeapon(List<WeaponData.WDataElement> q)
    {
		// The vertex data is fetched once per component from the shared static cache.
		if (modelsData.Count == 0)
			modelsData = WeaponGenerator.GetWeaponModelsData(weapon);

		for (int i = 0; i < q.Count; i++)
		{
			ElementClass e = GetElement(q[i].name);

			// An unknown name gets a new ElementClass with no parent, so GetParent returns null
			// and the built object stays at the scene root.
			if (e == null)
            {
				e = new ElementClass();
				e.name = q[i].name;
				elements.Add(e);
			}

            pb_Object p = GetGenerateWeaponObject(q[i]);
            p.transform.parent = GetParent(q[i].name);
            // A zero local position puts the object at its parent's origin.
            p.transform.localPosition = Vector3.zero;
            activeModels.Add(p.gameObject);

            foreach (pb_Face f in p.faces)
            {
                p.SetFaceColor(f, colors[q[i].color]);
                p.SetFaceMaterial(f, WeaponGenerator.GetWeaponSkin());
            }
            p.ToMesh();
            p.Refresh();
        }
    }

	private pb_Object GetGenerateWeaponObject(WeaponData.WDataElement q)
	{
		for (int i = 0; i < modelsData.Count; i++)
		{
			if (modelsData[i].name == q.name)
			{
				// The first model with a matching name is used, and q.model picks its vertex
				// variant.
				return pb_Object.CreateInstanceWithPoints(modelsData[i].verticesArray[q.model].vertices);
			}
		}

		return null;
	}

	/// <summary>
	/// Uses the same name lookup as GetElement but returns the parent transform.
	/// </summary>
	private Transform GetParent(string n)
	{
		for (int i = 0; i < elements.Count; i++)
		{
			if (elements[i].name == n) 
			{
				return elements[i].parent;
			}
		}

		return null;
	}
}
