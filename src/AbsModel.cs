/// <summary>
/// Declares two boolean user checks, NewUser and HasUser, for implementers to supply.
/// </summary>
public interface AbsModel
{
    bool NewUser();

    bool HasUser();
}
