/*
 * Component holding a public string list and a Vector2 list.
 */
using System.Collections.Generic;
using UnityEngine;

public class DemoBehaviour : MonoBehaviour
{
    public List<string> wishlist = new List<string>();
    public List<Vector2> points = new List<Vector2>();
}
