// One bit per character whose ending has been seen; all four = 15 (SaveLoad.AllCharsComplete)
[System.Flags]
public enum CompleteState
{
    Phileas = 1,
    Solene = 2,
    Jessica = 4,
    Kichirou = 8
}
