/// <summary>
/// Declares no members, so it requires nothing of a type that implements it.
/// </summary>
public interface IUI
{
}
