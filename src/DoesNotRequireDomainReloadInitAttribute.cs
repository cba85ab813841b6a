using System;

/// <summary>
/// Marks a static field as safe to keep its value when the domain is not reloaded.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class DoesNotRequireDomainReloadInitAttribute : Attribute {
}
