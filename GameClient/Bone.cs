/// <summary>
/// Bones of a character model that effects are placed on. The name of a value is the name of the
/// bone's Transform, so callers compare ToString() with Transform names.
/// </summary>
public enum Bone
{
    b_Origin,
    b_Root,
    b_Spine_01,
    b_Head,
    b_L_Revolver
}
