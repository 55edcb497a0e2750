/// <summary>
/// Two behaviour modes that a state machine can switch between: wandering or shooting.
/// </summary>
public enum FrustrationState
{
    Wandering,
    Shooting
}
