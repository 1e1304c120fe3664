/*
 * A pickup that bounces inside the screen edges, switching through three materials on each bounce.
 * The material set depends on the player's plane type. On touching the player it upgrades with the
 * current index and deactivates for reuse.
 */
using UnityEngine;

public class Upgrader : MonoBehaviour
{
	public Material[] materials;
	int materialId = 0;
	/// <summary>
	/// materials holds three per plane type, so plane type 1 with index 2 picks entry 5.
	/// </summary>
	public int MaterialId{get{return(Player.planeType * 3) + materialId;}}
	
	float spdx = 5;
	float spdz = 5;//运动速度
	Vector3 speed;
	Player role;
	
	Vector3 screenPosition;
	void Awake()
	{	
		renderer.material = materials[MaterialId];
	}
	void Start()
	{
		speed = new Vector3(spdx*GMath.OneOrNegativeone(),0,spdz*GMath.OneOrNegativeone());
		role = Player.Instance;
	}
	void FixedUpdate()
	{		
		transform.Translate(speed*Time.deltaTime);
		ChangeSpeed();
	}
	void ChangeSpeed()
	{
		screenPosition = SecurityCamera.CurrentCamera.camera.WorldToScreenPoint(transform.position);
		// Each flip fires only while moving outward, so a frame spent past an edge changes the
		// material once.
		if(screenPosition.x <= 0 && speed.x < 0)
		{
			speed.x = Mathf.Abs(speed.x);
			ChangeMaterial();
		}
		else if(screenPosition.x >= Screen.width && speed.x > 0)
		{
			speed.x = -Mathf.Abs(speed.x);
			ChangeMaterial();
		}
		if(screenPosition.y <= 0 && speed.z < 0)
		{
			speed.z = Mathf.Abs(speed.z);
			ChangeMaterial();
		}
		else if(screenPosition.y >= Screen.height && speed.z > 0)
		{
			speed.z = -Mathf.Abs(speed.z);
			ChangeMaterial();
		}
	}
	void ChangeMaterial()
	{
		materialId = (materialId+1) % 3;
		renderer.material = materials[MaterialId];
	}
	
	void OnTriggerEnter(Collider other)
	{				
		if(other.tag == "Player")
		{
			role.Upgrade(materialId);
			gameObject.SetActiveRecursively(false);
		}
	}
}
