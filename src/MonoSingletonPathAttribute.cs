using System;

/// <summary>
/// Names the Resources path of the prefab a level's singleton is made from (nothing in these
/// scripts reads it back).
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public class MonoSingletonPathAttribute : Attribute {

    public MonoSingletonPathAttribute(string path) {
    }
}
