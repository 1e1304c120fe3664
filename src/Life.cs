/*
 * Holds the stats of a living unit: base hp for each phase, mp, attack and gold. The level-scaled
 * values are worked out as base plus grow times level. The copy constructors duplicate a template,
 * reset phase to 0 and fill hp and mp for the level. ChangePhase moves between hp stages and
 * refills them. A unit counts as dead once hp is empty on its last phase.
 */
using UnityEngine;

public class Life
{
	public const byte FORMULA_BASE = 0;
	internal byte formula;
	internal int id;
	internal float hp;
	internal float[] hpMax;
	internal int hpGrow;
	internal int mp;
	internal int mpMax;
	internal int mpGrow;
	internal int atk;
	internal int atkGrow;
	internal int gold;
	internal int level;
	internal int phase = 0;
	internal int phaseMax;

	internal Life ()
	{		
	}

	internal Life (Life life)
	{
		Copy (life);
		Init (FORMULA_BASE);
	}

	internal Life (Life life, int level)
	{
		Copy (life);
		// Level must be set before Init, because its UpdateProperty scales hp and mp by it; for
		// example, base hp 100 with grow 5 at level 3 gives 115.
		this.level = level;
		Init (FORMULA_BASE);
	}

	internal void Print ()
	{
		Debug.Log ("*Life id = " + id + ", hpGrow = " + hpGrow + ", hp = " + hp + ", atk = " + atk + ", atkGrow = " + atkGrow + ", gold = " + gold);
	}

	private void Copy (Life life)
	{
		if (life == null) {
			Debug.Log ("Life is Null");
			return;
		}

		id = life.id;
		hp = life.hp;
		// hpMax gets its own array, so phase changes on this copy leave the template untouched;
		// the template's hpMax must not be null.
		hpMax = new float[life.hpMax.Length];
		for (int i=0; i<life.hpMax.Length; i++) {
			hpMax [i] = life.hpMax [i];
		}
		hpGrow = life.hpGrow;
		mp = life.mp;
		mpMax = life.mpMax;
		mpGrow = life.mpGrow;
		atk = life.atk;
		atkGrow = life.atkGrow;
		gold = life.gold;
		phase = 0;
		phaseMax = life.phaseMax;
	}

	internal void Init (byte formulaType)
	{
		formula = formulaType;
		if (hpMax != null) {
			phaseMax = hpMax.Length;
		} else {
			phaseMax = 0;
		}
		UpdateProperty (formula);
	}

	public float HpMax {
		get {
			// Past the last phase the max hp reads 0; otherwise it is that phase's base plus level
			// growth.
			if (phase >= hpMax.Length) {
				return 0;
			}
			return Formula (formula, hpMax [phase], hpGrow);
		}
	}

	internal void Revive ()
	{
		// Full hp and mp with the level's growth, as UpdateProperty gives them.
		hp = HpMax;
		mp = Formula (formula, mpMax, mpGrow);
	}

	internal void LevelUp (int offset)
	{
		level += offset;
		UpdateProperty (FORMULA_BASE);
	}

	internal float GetHpMax ()
	{
		// Unlike HpMax, this returns the raw base without level growth.
		return hpMax == null ? 0 : hpMax [phase];
	}

	internal float GetHpMax (int phase)
	{
		return hpMax == null ? 0 : hpMax [phase];
	}

	internal int GetAtk ()
	{
		return Formula (formula, atk, atkGrow);
	}

	internal bool ChangeHp (float num)
	{
		// Clamped at 0 from below with no upper cap; returns true only when hp ends at 0.
		hp = Mathf.Clamp (hp + num, 0, float.MaxValue);
		return hp == 0;
	}

	internal bool CanChangePhase (int changeValue)
	{
		// With phaseMax 3 and phase 1, a change of +1 is allowed and +2 is not.
		return ((phase + changeValue) >= 0) && ((phase + changeValue) < phaseMax);
	}

	internal void ChangePhase (int changeValue)
	{
		// Clamped to a valid index, then hp and mp are refilled for the new phase.
		phase = Mathf.Clamp (phase + changeValue, 0, hpMax.Length - 1);
		UpdateProperty (formula);
	}

	internal void ChangePhase (short changeValue,bool update)
	{
		// Moves phase by any amount without a range check, and refills only when update is true.
		phase += changeValue;
		if(update){
			UpdateProperty (formula);	
		}
	}

	internal bool IsDead ()
	{
		// Dead only when hp is empty and no further phase remains; IsSubDead instead requires
		// phase 0.
		return hp <= 0 && !((phase + 1) < hpMax.Length);
	}

	internal bool IsSubDead ()
	{
		return hp <= 0 && phase == 0;
	}

	internal void UpdateProperty (byte formula)
	{
		hp = Formula (formula, GetHpMax (), hpGrow);
		if (hp == 0) {
			Debug.Log (hpMax == null);
		}
		mp = Formula (formula, mpMax, mpGrow);
	}

	internal int Formula (byte formula, int resource, int grow)
	{
		// Every formula id reaches the default branch, so all of them use FormulaBase.
		switch (formula) {
		default:
			return FormulaBase (resource, grow);
		}
	}

	internal float Formula (byte formula, float resource, int grow)
	{
		switch (formula) {
		default:
			return FormulaBase (resource, grow);
		}
	}

	internal int FormulaBase (int resource, int grow)
	{
		return resource + grow * level;
	}

	internal float FormulaBase (float resource, int grow)
	{
		return resource + grow * level;
	}
}
