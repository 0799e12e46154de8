/*
 * Asset holding a face material and a set of face meshes.
 */
using UnityEngine;

public class FourMoverFace : ScriptableObject
{
    public Material faceMaterial;
    public Mesh[] faces;
}
