using System.Collections.Generic;
using UnityEngine;
using static Privador.GameConsts;

public class SpecialMoveManager : SingleTon<SpecialMoveManager> {
  /// <summary>
  /// Each value is the distance the receiving fighter is snapped to for that special move.
  /// </summary>
  private Dictionary<Enums.SpecialAttackID, float> _specialMoves = new Dictionary<Enums.SpecialAttackID, float>();

  // Use this for initialization
  void Start () {
    // Add throws on a duplicate key, so Start must run only once per instance.
    _specialMoves.Add(Enums.SpecialAttackID.SpecialMove1, 1.1f);
    _specialMoves.Add(Enums.SpecialAttackID.SpecialMove2, 1.2f);
    _specialMoves.Add(Enums.SpecialAttackID.SpecialMove3, 0.8f);
    _specialMoves.Add(Enums.SpecialAttackID.SpecialMove4, 1.0f);
    _specialMoves.Add(Enums.SpecialAttackID.SpecialMove5, 0.5f);
    _specialMoves.Add(Enums.SpecialAttackID.SpecialMove6, 1.0f);
    _specialMoves.Add(Enums.SpecialAttackID.SpecialMove7, 0.8f);
    _specialMoves.Add(Enums.SpecialAttackID.SpecialMove8, 1.1f);
	}
  

  // Update is called once per frame
  void Update () {
		
	}

  public void Init()
  {
  }

  public float GetOffsetValue(Enums.SpecialAttackID id)
  {
    // The indexer throws for an id that was never added, including any lookup made before Start.
    return _specialMoves[id];
  }
}
