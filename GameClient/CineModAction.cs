/// <summary>
/// The kind of a cinematic action, one value per CA_* class. Each action sets its own value in
/// OnLoad, and CA_BaseAction.GetString returns the value's name.
/// </summary>
public enum CineModAction
{
    PlayAnimation,
    PlayTargetAnimation,
    CameraShake,
    FaceTarget,
    Impact,
    LaunchProjectile,
    MoveToDefaultPosition,
    MoveToTarget,
    PlayFX,
    PlaySound,
    PlayTargetFX,
    RotateBackToDefault,
    RotateTargetBackToDefault,
    SetFocus,
    SlowTime,
    TargetFaceAttacker,
    TargetLaunchProjectile
}
