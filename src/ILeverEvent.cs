/// <summary>
/// One parameterless callback, LeverSwitched, that each implementing type must supply.
/// </summary>
public interface ILeverEvent
{
    void LeverSwitched();
}
