/// <summary>Indicates which RigidBody members should be serialized by a PhotonRigidbodyView.</summary>
public enum OnSerializeRigidBody
{
    /// <summary>
    /// OnlyVelocity is 0, so an unset field of this type defaults to it.
    /// </summary>
    OnlyVelocity = 0,
    OnlyAngularVelocity = 1,
    All = 2,
}
