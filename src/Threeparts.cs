/*
 * Serializable named group of meshes, editable as a list in the Inspector.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Threeparts
{
    public string partName;
    public List<Mesh> parts = new List<Mesh>();
}
