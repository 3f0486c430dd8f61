/// <summary>
/// Where EventUtil looks for a component: on the item itself, on it or its parents, or on it or
/// its children.
/// </summary>
public enum Level {
    eInSelf,
    eInParent,
    eInChild
}
