//A portable object that stands on legs: it is only grounded once its legs have found their footing.
public abstract class PortableObjectLegs : PortableObject
{
    public abstract bool AllLegsAreGrounded { get; }
}
