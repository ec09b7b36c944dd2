/*
 * Per-button trail options that Trails_Shop_Manager reads to enable particles and choose their
 * material.
 */
using UnityEngine;

public class Trail_Shop : MonoBehaviour
{
    [Header(" Effects ")]
    public bool hasParticles;
    public Material particleMaterial;


}
