/// <summary>
/// A confirmation menu for freeing a profile slot. SetId must come before OK, which marks that
/// profile unused, resets its name placeholder, calls SaveProfile and pops itself.
/// </summary>
public class MenuConfirmDelete : MenuBase
{
    private int mSelectedId;

    public void SetId(int id)
    {
        mSelectedId = id;
    }

    public void OnCancel()
    {
        AudioManager.Instance.PlayButtonClick();
        MenuManager.PopMenu();
    }

    public void OnOk()
    {
        AudioManager.Instance.PlayButtonClick();

        //delete selected
        mGame.GetProfile(mSelectedId).mInUse = false;
        mGame.GetProfile(mSelectedId).mProfName = "[Enter Name]";
        mGame.SaveProfile();

        MenuManager.PopMenu();
    }
}
