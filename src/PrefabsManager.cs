/*
 * Holds prefab lists for gameplay areas, characters, customers and backgrounds in 16:9 and 16:10
 * variants, and can pool-spawn background pieces side by side. Awake finds three scene controllers
 * by tag, and Start then reads the camera aspect ratio.
 */
using System.Collections.Generic;
using Lean.Pool;
using UnityEngine;

public class PrefabsManager : MonoBehaviour
{
	public List<GameObject> gameplayAreaList;
	public List<GameObject> characterList;
	public List<GameObject> customer16by9List;
	public List<GameObject> customer16by10List;
	public List<GameObject> background16by9List;
	public List<GameObject> background16by10List;
	private GameManager gameManager;
	private GameController gameController;
	private BackgroundController bgController;

	void Awake()
	{
		// Each lookup throws if no object has the tag or if it lacks the component.
		gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
		gameController = GameObject.FindGameObjectWithTag("GameplayManager").GetComponent<GameController>();
		bgController = GameObject.FindGameObjectWithTag("Background").GetComponent<BackgroundController>();
	}
	// Use this for initialization
	void Start()
	{
		int index = 0;
		GameObject obj = new GameObject();
		// 16:9 selects index 0 and 16:10 selects index 1, while 3:2 and any other aspect keep the
		// default of 0.
		switch (GameManager.aspect)
		{
			case GameManager.CamAspectRatio.Aspect16by9:
				index = 0;
				break;

			case GameManager.CamAspectRatio.Aspect16by10:
				index = 1;
				break;

			case GameManager.CamAspectRatio.Aspect3by2:
				break;

			default:
				break;
		}
	}

	// Update is called once per frame
	void Update()
	{

	}

	private void SpawnBackground(List<GameObject> background)
	{
		for (int i = 0; i < background.Count; i++)
		{
			Vector3 position = background[i].transform.position;
			float width = background[i].GetComponent<SpriteRenderer>().size.x;
			// Each piece is shifted right by its index times its sprite width, so with width 10,
			// piece 2 lands at x + 20.
			GameObject objToSpawn = LeanPool.Spawn(background[i], new Vector3(position.x + (i * width), position.y, position.z), Quaternion.identity);

			objToSpawn.name = "Background " + i;
			// The piece is registered with the controller and parented to it, so it moves with the
			// background.
			bgController.backgroundList.Add(objToSpawn);
			objToSpawn.transform.parent = bgController.transform;
		}
	}
}
