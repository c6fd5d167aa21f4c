/*
 * Keeps the race scene's road endless and spawns road items on a random timer. InitScene resets
 * items and roads. UpdateGround recycles segments, updates every Item and counts down to
 * GenerateItem. Instance finds the scene component lazily.
 */
using System.Collections.Generic;
using UnityEngine;

// The race scene's road and road items. The road segments are laid out roadLength apart in z from
// where the first one starts; a segment left far behind the camera moves ahead of the last one.
public class GameScene : MonoBehaviour
{
	public Transform[] roads;
	public float roadLength = 100f;

	public List<Item> list_items = new List<Item>();

	private static GameScene _instance;
	private Vector3 roadStart;
	private int lastRoad;
	private float itemTimer;

	public static GameScene Instance
	{
		get
		{
			if (_instance == null) {
				_instance = FindObjectOfType(typeof(GameScene)) as GameScene;
			}
			return _instance;
		}
	}

	void Awake()
	{
		// Awake records the first segment's start so that ResetRoad can lay the segments out from
		// it again.
		roadStart = roads[0].position;
	}

	public static GameObject LoadGameObject(string path)
	{
		return Instantiate(Resources.Load(path)) as GameObject;
	}

	public List<Item> GetItem(int type)
	{
		return list_items.FindAll(item => item.Type == type);
	}

	public void InitScene()
	{
		Item.Init();
		ClearRoadItem();
		ResetRoad();
		itemTimer = Random.Range(Global.GENERATE_ITEM_TIMESETP[0], Global.GENERATE_ITEM_TIMESETP[1]);
	}

	public void UpdateGround()
	{
		float cameraZ = Game.Instance.cameraTrans.position.z;
		for (int i = 0; i < roads.Length; i++) {
			// A segment more than DISPOSE_SCENE_DIS behind the camera jumps to roadLength past
			// lastRoad and becomes the new last. For example, with segments at 0, 100 and 200 and
			// lastRoad 2, segment 0 moves to 300.
			if (roads[i].position.z < cameraZ - Global.DISPOSE_SCENE_DIS) {
				roads[i].position = roads[lastRoad].position + new Vector3(0f, 0f, roadLength);
				lastRoad = i;
			}
		}

		foreach (Item item in list_items) {
			item.Update();
		}

		itemTimer -= Time.deltaTime;
		if (itemTimer <= 0) {
			itemTimer = Random.Range(Global.GENERATE_ITEM_TIMESETP[0], Global.GENERATE_ITEM_TIMESETP[1]);
			GenerateItem();
		}
	}

	// The type is drawn from the cumulative Global.GENERATE_ITEM_RATE.
	private void GenerateItem()
	{
		float rate = Random.Range(0f, 1f);
		int type = 0;
		// With cumulative rates 0.5, 0.8 and 1, a draw of 0.7 passes 0.5 and stops at type 1.
		while (rate > Global.GENERATE_ITEM_RATE[type]) {
			type++;
		}
		float x = Global.RANDOM_OBJ_POSX[Random.Range(0, Global.RANDOM_OBJ_POSX.Length)];
		float z = Game.Instance.mycarTrans.position.z + Global.GENERATE_ITEM_DIS;
		Item item = Item.CreateInstance(type, new Vector3(x, 0f, z));
		// CreateInstance can return null, and such a draw adds nothing.
		if (item != null) {
			list_items.Add(item);
		}
	}

	public void ClearRoadItem()
	{
		foreach (Item item in list_items) {
			item.Dispose();
		}
		list_items.Clear();
	}

	public void RemoveItemCollider()
	{
		foreach (Item item in list_items) {
			item.RemoveItemCollider();
		}
	}

	public void DestroyGameScene()
	{
		ClearRoadItem();
		ResetRoad();
	}

	private void ResetRoad()
	{
		for (int i = 0; i < roads.Length; i++) {
			roads[i].position = roadStart + new Vector3(0f, 0f, i * roadLength);
		}
		lastRoad = roads.Length - 1;
	}
}
