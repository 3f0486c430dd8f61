using System;

/// <summary>
/// Names the Resources path of the prefab a level's singleton is made from.
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public class MonoSingletonPathAttribute : Attribute {

    public string path;

    public MonoSingletonPathAttribute(string path) {
        this.path = path;
    }
}
