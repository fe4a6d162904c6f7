using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Builds a grid of city blocks and a one-larger grid of road pieces under this transform, each
/// combined into a single static mesh with a collider.
/// </summary>
public class ProceduralCity : MonoBehaviour {
	public GameObject[] CityBlocks;
	public GameObject[] StreetRoads;
	public bool BuildAtRuntime;
	public int CityWidth = 10;
	public int CityHeight = 10;
	public int Seed = 1;
	public int Offset = 700;
	public List<GameObject> City = new List<GameObject>();


	void Start () {
		if (BuildAtRuntime)
		{
			CreateCity();
		}
	}

	public void CreateCity()
	{
		// Clears any previous build first so repeated calls don't stack duplicate blocks and
		// roads.
		DestroyCity();

		//Create the grid
		int RandomBlocks;
		Vector3 positions;
		for (int x =0; x<CityWidth;x++)
		{
			for (int z=0; z<CityHeight;z++)
			{
				//perlin noise value for this grid cell
				RandomBlocks = (int)Mathf.PerlinNoise(x+Seed,z+Seed);

				//position = where the city block is supposed to be instantiated
				positions = new Vector3(x*Offset,0,z*Offset);
				
				GameObject instance = new GameObject();//will hold the combined mesh.
		
				// Only the first CityBlocks prefab is used; the array must hold at least one
				// entry.
				GameObject citypart = Instantiate(CityBlocks[0]);

				citypart.transform.SetParent(instance.transform);

				//rename it
				instance.name = citypart.name + x.ToString() + z.ToString();
				
				//Combines all the final childs attached to the instance gameobject.
				MeshTK.CombineTools.CombineChildren(instance);

				//puts in the parent under scene hierachy
				instance.transform.SetParent(transform);

				//Then offsetting it to the location set.
				instance.transform.localPosition = positions;


				// Add collider
				instance.AddComponent<MeshCollider>();
				
				instance.isStatic =true;

				// The clone is removed after combining, so only the combined mesh on the container
				// remains.
				DestroyImmediate(citypart);
			}
		}

		// Return unless both the road prefab and the crossing prefab are set.
		if (StreetRoads.Length < 2)
			return;
		
		// Auto Placement of roads.
		for(int x = 0; x<CityWidth+1;x++)
		{
			// Roads run one cell past the blocks on each axis so every block edge gets a road; a
			// 10x10 city gets 11x11 road cells.
			for(int z = 0; z<CityHeight+1;z++)
			{
			
				// Each road cell gets its own container so its pieces combine into one mesh.
				GameObject instance = new GameObject();
				instance.transform.SetParent(transform);
				//rename it.
				instance.name = "Roads";

				//offset the road pieces appropriately to be placed next to the city blocks
				Vector3 position = new Vector3( (x*Offset) - Offset/2, 0,  (z*Offset) - Offset/2);
			
				//intial container..
				GameObject streetzplus = null;
				GameObject streetxplus = null;

				//clone the road prefab.
				GameObject streetx = Instantiate(StreetRoads[1]);
				// Parenting to this transform before setting localPosition puts the piece in city
				// space, then it moves under the cell container.
				streetx.transform.SetParent(transform);
				//positions and apply them to the intersection
				streetx.transform.localPosition = position;
				//make them a child of the road gameobject container
				streetx.transform.SetParent(instance.transform);

				//z positioned road
				if(z < CityHeight)
				{
				//offset for the z positioned road
				Vector3 roadPosition = new Vector3( (x*Offset) - Offset/2, 0,  (z*Offset));
				// Skipped on the last row, where no block lies beyond to connect to.
				streetzplus = Instantiate(StreetRoads[0]);
				streetzplus.transform.SetParent(transform);
				streetzplus.transform.localPosition = roadPosition;
				streetzplus.transform.SetParent(instance.transform);
				}

				//x positioned road
				if(x < CityWidth)
				{
					//offset the road pieces appropriately to be placed next to the city blocks
				Vector3 roadPosition = new Vector3( (x*Offset), 0,  (z*Offset) - Offset/2);
				// Skipped on the last column for the same reason as the z road.
				streetxplus = Instantiate(StreetRoads[0]);
				streetxplus.transform.SetParent(transform);
				streetxplus.transform.localPosition = roadPosition;
				//rotate the side road by 90 degrees.
			    streetxplus.transform.rotation = Quaternion.Euler(0,90,0);
				//rename and add a parent container.
				streetxplus.name = "SideRoad";
				streetxplus.transform.SetParent(instance.transform);
				}

				//Combine them into one mesh.
				MeshTK.CombineTools.CombineChildren(instance);
				//Collider for the intersection.
				instance.AddComponent<MeshCollider>();
				//Make intersection static. VERY IMPORTANT for static lightmapping.
				instance.isStatic = true;

				//removes the clones we made.
				DestroyImmediate(streetx);
				// These may still be null when the edge checks skipped them.
				DestroyImmediate(streetzplus);
				DestroyImmediate(streetxplus);
			}
		}

		
	}

	/// <summary>
	/// Removes every child of this transform and empties the City list.
	/// </summary>
	public void DestroyCity()
	{

		//destroy city parts immediately so it doesnt mess with the children counting. (IMPORTANT).
		while (transform.childCount > 0)
		{
			// DestroyImmediate is needed here; Destroy is deferred, so childCount would never drop
			// and the loop would not end.
			DestroyImmediate(transform.GetChild(0).gameObject);
		}
		if (gameObject.transform.childCount < 1)
		{
			City.Clear();
		}
		

	}
}
