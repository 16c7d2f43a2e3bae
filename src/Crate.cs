/*
 * Item subtype that adds no members and inherits everything from Item.
 */
using UnityEngine;

public class Crate : Item
{

}
