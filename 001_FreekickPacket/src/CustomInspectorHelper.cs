/// <summary>
/// Marks a component that has its own editor inspector; it asks for no members at run time.
/// </summary>
public interface CustomInspectorHelper
{
}
