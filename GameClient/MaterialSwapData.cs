/*
 * Pairs a material with five float values stored under shader property names.
 */
using UnityEngine;

public class MaterialSwapData
{
    public Material _Mat;
    public float _Fresnel_Trans_Power;
    public float _Fresnel_Trans_Switch;
    public float _Desaturated;
    public float _sOffset;
    public float _YNormalMult;
}
