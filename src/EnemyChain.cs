using UnityEngine;

public class EnemyChain : MonoBehaviour {
	public string nextEnemyName;

	private Limb.DeathEventBean deathEventBean;
	private Limb limb;

	private void Start()
	{
		CreateDeathEventBean();

		limb = GetComponent<Limb>();

		limb.deathHanlder += OnLimbDead;
	}

	private void CreateDeathEventBean()
	{
		deathEventBean = new Limb.DeathEventBean();

		deathEventBean.PrefabName = nextEnemyName;
	}

	/// <summary>
	/// Handler is subscribed to the limb's death event but has no body.
	/// </summary>
	private void OnLimbDead()
	{
	}

}
