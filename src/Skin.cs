using UnityEngine;
using static SkinColorSetterBehaviour;

/// <summary>
/// A colour scheme: one colour and one gradient for each SkinColorType, in the enum's order.
/// </summary>
[System.Serializable]
public class Skin
{
    public string Name;
    public Color[] Colors;
    public Gradient[] Gradients;

    public Color GetColor(SkinColorType type)
    {
        return Colors[(int)type];
    }

    public Gradient GetGradient(SkinColorType type)
    {
        return Gradients[(int)type];
    }
}
