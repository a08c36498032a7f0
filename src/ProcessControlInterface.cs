/// <summary>
/// Handed to MainManager by the target's event handler; kept there.
/// </summary>
public interface ProcessControlInterface
{
}
