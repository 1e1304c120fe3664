/*
 * Moves a pickup on the ground plane with randomly signed x and z speeds, turns it back at screen
 * edges, and on touching the player sets wings to 4, shows a tip and destroys itself.
 */
using UnityEngine;

public class Capsule : MonoBehaviour
{
	public float spdx;
	public float spdz;
	private Vector3 speed;
	private Vector3 screenPosition;
	void Awake()
	{	
		speed = new Vector3(spdx*GMath.OneOrNegativeone(),0,spdz*GMath.OneOrNegativeone());
	}
	void Update()
	{		
		this.transform.Translate(speed*Time.deltaTime);
		ChangeSpeed();
	}
	void ChangeSpeed()
	{
		// Screen x steers x speed and screen y steers z speed; Abs always aims the result inward,
		// so extra frames past an edge cannot flip it back out.
		screenPosition = Camera.main.WorldToScreenPoint(transform.position);
		if(screenPosition.x <= 0)
		{
			speed.x = Mathf.Abs(speed.x);
		}
		else if(screenPosition.x >= Screen.width)
		{
			speed.x = -Mathf.Abs(speed.x);
		}
		if(screenPosition.y <= 0)
		{
			speed.z = Mathf.Abs(speed.z);
		}
		else if(screenPosition.y >= Screen.height)
		{
			speed.z = -Mathf.Abs(speed.z);
		}
	}	
	void OnTriggerEnter(Collider other)
	{		
		if(other.tag == "Player")
			if(other.name == "Player")
		{
			Player.Instance.ChangeWings(4);
			UI.ShowTip(UI.TIP_GETWING);
			Destroy(gameObject);
		}
	}
}
