/// <summary>
/// Audio keys of button sounds, passed to WAudioManager.Play.
/// </summary>
public static class GameBtnSound
{
    public const int normal_Btn = MyDefine.BUTTON_AUDIO;
}
