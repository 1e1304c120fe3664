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
	/// The next enemy of the chain comes out where the limb died and flies its enemy's team.
	/// </summary>
	private void OnLimbDead()
	{
		GameObject next = MainScript.enemys.AddMember(deathEventBean.PrefabName, deathEventBean.PrefabName, transform.position);
		Enemy enemy = next.GetComponent<Enemy>();
		enemy.team = Tool.GetComponentInFathers<Enemy>(transform).team;
		enemy.Bring();
	}

}
