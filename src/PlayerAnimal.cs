/*
 * Concrete Player with no behaviour of its own beyond the base class.
 */
using UnityEngine;

public class PlayerAnimal : Player
{
}
