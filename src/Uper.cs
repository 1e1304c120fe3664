/*
 * Moves the object forward through three Index phases and then destroys it. During bottom it
 * travels range/2 while offsetting left and right sideways by space times bottom.LackTime().
 * During move it travels another range/2 with the offset taken from move.SurplusTime(). It then
 * advances top before Destroy. Awake steps back range/2 so the whole travel runs from -range/2 to
 * +range/2 around the start.
 */
using UnityEngine;

public class Uper : MonoBehaviour
{
	public float space;
	public float range;
	public Transform left;
	public Transform right;
	Index bottom;
	Index move;
	Index top;
	Vector3 startPosition;
	
	void Awake()
	{
		bottom = new Index(0f, 1f);
		move = new Index(0f, 1f);
		// top has zero length, so it takes at most a step or two before the object is destroyed.
		top = new Index(0f, 0f);
		
		transform.Translate(range / 2 * Vector3.back);
	}
	
	void FixedUpdate()
	{
		if (!bottom.IsBusy())
		{
			left.position = transform.position - space * transform.right * bottom.LackTime();
			right.position = transform.position + space * transform.right * bottom.LackTime();
			// Speed is range/2 divided by the phase length, so range 4 with timeMax 1 moves 2
			// units per second.
			transform.Translate(range / 2 / bottom.timeMax * Vector3.forward * Time.deltaTime);
			bottom.ToMax(Time.deltaTime);
		}
		else if (!move.IsBusy())
		{
			transform.Translate(range / 2 / move.timeMax * Vector3.forward * Time.deltaTime);
			left.position = transform.position - space * transform.right * move.SurplusTime();
			right.position = transform.position + space * transform.right * move.SurplusTime();
			move.ToMax(Time.deltaTime);
		}
		else if (!top.IsBusy())
		{
			top.ToMax(Time.deltaTime);
		}
		else
		{
			Destroy(gameObject);
		}
	}
}
