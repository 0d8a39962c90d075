/// <summary>
/// Text ids of the text sheet, passed to WTools.GetLanguageText.
/// </summary>
public static class Language
{
    public static class ID
    {
        public const int BEST = 109001;
        public const int ChallengeSucc = 109002;
        public const int CurrentSort = 109003;
        public const int Remain_Rows = 109004;
    }
}
