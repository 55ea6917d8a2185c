/*
 * A serializable slot that pairs a spawn transform with an animal name. GetAnimal reuses a
 * CandyFactoryAnimal already under that transform, or else loads one from Resources, instantiates
 * it at the transform and parents it there.
 */
using UnityEngine;

[System.Serializable]
public class AnimalPosition
{
	[SerializeField]
	private Transform animalPosition;
	public Transform AnimalPos{
		get{
			return animalPosition;
		}
	}
	[SerializeField]
	private AnimalName animalName;

	public CandyFactoryAnimal GetAnimal ()
	{
		CandyFactoryAnimal animal = animalPosition.GetComponentInChildren<CandyFactoryAnimal>();	
		if (animal == null) {
			// The folder depends on the Halloween setting, and the chosen name is appended to it.
			string name = !DPRemoteSettings.IsHalloweenEventEnabled ? "Prefabs/Animal/" : "Prefabs/HalloweenAnimal/";
			CandyFactoryAnimal prefab = Resources.Load<CandyFactoryAnimal> (name + GetAnimalName());
			animal = GameObject.Instantiate (prefab, animalPosition.position, animalPosition.rotation) as CandyFactoryAnimal;
			animal.transform.parent = animalPosition;
		}
		return animal;
	}

	private string GetAnimalName ()
	{
		AnimalName name = animalName;
		if(animalName == AnimalName.None) {
			name = GetRandomName();
		}
		// Removing the name from the shared list means later random picks skip it, and a fixed
		// name is removed as well.
		AnimalHelper.AvailableAnimalList.Remove(name);

		return name.ToString();
	}

	private AnimalName GetRandomName ()
	{
		return AnimalHelper.AvailableAnimalList[Random.Range(0, AnimalHelper.AvailableAnimalList.Count)];
	}
}
