/*
 * Sets up scene lighting. Awake swaps sprite materials for the lit diffuse material, creates a
 * hidden shoot light and detaches the player lights so they follow the player. Start parents this
 * object to the camera and gives it a trigger box a little larger than the view. Sprites entering
 * that box get the diffuse material, and ShootLightAt flashes the shoot light for 0.1 seconds.
 */
using System;
using Teldalia;
using TeldaliaBox;
using UnityEngine;
using UnityEngine.Serialization;

public class LightingManager : MonoBehaviour
{
	[SerializeField] [MustBeAssigned] private Follow _playerLights;
	[FormerlySerializedAs("ShootLight")] [SerializeField] [MustBeAssigned] private GameObject _shootLightGO;
	
	/// <summary>
	/// The runtime clone of the serialized prefab, created in Awake; ShootLightAt uses this clone,
	/// not the prefab.
	/// </summary>
	private GameObject _shootLight;

	public void ShootLightAt(Vector3 position)
	{
		_shootLight.transform.position = position;
		_shootLight.SetActive(true);
		StartCoroutine(MyCoroutine.DelayedAction(0.1f, () => _shootLight.SetActive(false)));
	}

	private void Awake()
	{
		ChangeMaterialsOnScene();
		SetShootingLights();
		SetPlayerLights();
		Destroy(GetComponent<Light>());
	}

	private void Start()
	{
		CreateLightZoneTrigger();
		CameraManager.Camera.transform.SetZ(-5f);
		CameraManager.Camera.nearClipPlane = -5f;
	}

	private void Update()
	{
		// SetActive is called only when the state differs, not on every frame.
		if(SetPlayerActive.PlayerIsActive != _playerLights.gameObject.activeSelf)
			_playerLights.gameObject.SetActive(SetPlayerActive.PlayerIsActive);
	}

	private void ChangeMaterialsOnScene()
	{
		foreach (var renderer in FindObjectsOfType<SpriteRenderer>())
		{
			// Игнорирование тега Unlit
			if (renderer.CompareTag("Unlit"))
			{
				continue;
			}
			// Замена материала спрайта
			if (renderer.material.name.Contains("Sprite"))
			{
				renderer.material = GameManager.References.DefaultDiffuse;
			}
			if (renderer.name.Contains("Fore"))
			{
				renderer.transform.SetZ(-3);
			}
		}
		ColliderToMesh[] colliderMeshes = FindObjectsOfType<ColliderToMesh>();
		for (int i = 0; i < colliderMeshes.Length; i++)
		{
			// Foreground collider meshes get the shadow material instead of the diffuse one.
			if(colliderMeshes[i].name.Contains("Fore")) colliderMeshes[i].GetComponent<MeshRenderer>().material = GameManager.References.ShadowDiffuse;
		}
	}

	private void SetPlayerLights()
	{
		_playerLights.transform.parent = null;
		_playerLights.gameObject.SetActive(true);
		_playerLights.ToFollow = GameManager.Player.transform;
	}

	private void SetShootingLights()
	{
		_shootLight = Instantiate(_shootLightGO);
		_shootLight.transform.SetParent(transform);
		
		_shootLight.name = "Shoot Light";
		
		_shootLight.SetActive(false);
	}

	private void CreateLightZoneTrigger()
	{
		BoxCollider2D collider = gameObject.AddComponent<BoxCollider2D>();
		// The box is 0.5 units wider and taller than the camera view.
		collider.size = new Vector2(GameManager.Camera.Width + 0.5f, GameManager.Camera.Height + 0.5f);
		// With worldPositionStays false, the current local position is kept relative to the
		// camera, so the trigger moves with the camera.
		transform.SetParent(GameManager.Camera.transform, false);
		collider.isTrigger = true;
	}

	private void OnTriggerEnter2D(Collider2D coll)
	{
		CheckRenderersInSight(coll);
	}

	private void CheckRenderersInSight(Collider2D coll)
	{
		// Игнорирование тега Interactive
		if (coll.CompareTag("Interactive"))
		{
			return;
		}
		if (coll.CompareTag("Unlit"))
		{
			return;
		}
		// Игнорирование тега Interactive у родителя
		if (coll.transform.parent != null && coll.transform.parent.CompareTag("Interactive"))
		{
			return;
		}

		SpriteRenderer renderer = coll.GetComponent<SpriteRenderer>();
		// Проверка на компонент SpriteRenderer
		if (renderer == null)
		{
			return;
		}
		// Замена материала спрайта
		if (renderer.material != GameManager.References.DefaultDiffuse)
		{
			renderer.material = GameManager.References.DefaultDiffuse;
		}
	}
}
