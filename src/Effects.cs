/*
 * Particle objects a piece can play; Control plays foldParticles after each flip.
 */
using UnityEngine;

public class Effects : MonoBehaviour
{
    public GameObject eatParticles;
    public GameObject foldParticles;
}
