/*
 * Brands a build may carry, and a serializable holder for one.
 */
using System;

public enum Brand
{
    Default,
    SampleBoutique
}

[Serializable]
public class BrandData
{
    public Brand brand;
}
