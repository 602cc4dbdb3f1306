/*
 * Declares CharacterSelection as a SingleTon<CharacterSelection> with no members of its own.
 */
using UnityEngine;

public class CharacterSelection : SingleTon<CharacterSelection> {

}
