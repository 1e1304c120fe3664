/*
 * A pooled coin that grows from zero to full size over 0.3 seconds, then spins at 360 degrees per
 * second in a random direction. It deactivates on leaving the bottom of the view or touching the
 * player, which adds 25 gold, so Item can reuse it.
 */
using UnityEngine;

/// <summary>
/// Money.
/// </summary>
public class Money : MonoBehaviour
{
	private float speed = 360;
	private Vector2 screenPosition;
	private Vector3 defaultScale;
	private float time;//计时器
	private float timeMax = 0.3f;
	private int index;
	void Awake()
	{		
		defaultScale = transform.localScale;//按正方体做的图标
		speed *= GMath.OneOrNegativeone();
		transform.rotation *= Quaternion.AngleAxis(Random.Range(0,360),Vector3.forward);
	}
	//失活是加活自动处理
	void OnEnable()
	{
		time = 0;
		index = 0;
	}
	/// <summary>
	/// The timer climbs to 0.6 in phase 0, falls back to 0.3 in phase 1, then is held at 0.3 in
	/// phase 2. Scale is full from 0.3 onward, and spinning starts at that point.
	/// </summary>
	void FixedUpdate()
	{
		switch(index)
		{
		case 0:
			if(time < timeMax*2)
			{
				time += Time.deltaTime;	//计时器更新
			}
			else
			{
				index++;//计时器刷新
			}
			break;
		case 1:
			if(time > timeMax)
			{
				time -= Time.deltaTime;	//计时器更新
			}
			else
			{
				time = timeMax;	//计时器刷新
				index++;	//进入旋转
			}
			break;
		}
		transform.localScale = Mathf.Clamp(time/timeMax,0,1)*defaultScale;//float[0,1]
		//在视野之外 失活
		if(time < timeMax) return;
		transform.Rotate(0,0,speed*Time.deltaTime);
		screenPosition = SecurityCamera.CurrentCamera.camera.WorldToScreenPoint(transform.position);
		if(screenPosition.y <= -640) gameObject.SetActiveRecursively(false);
	}
	void OnTriggerEnter(Collider other)
	{
		if(other.name == "Player")
		{
			MainScript.AddGold(25);
			gameObject.SetActiveRecursively(false);
			Sound.PlaySound(Sound.MONEY,0.5f);
		}
	}
}
