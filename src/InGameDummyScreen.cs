/*
 * A UIScreen subclass that adds no behaviour beyond its base class.
 */
using UnityEngine;
using Privador.UI;

public class InGameDummyScreen : UIScreen {
}
