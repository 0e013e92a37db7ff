/// <summary>
/// An entry of finishLine.winnerAssignments; nothing reads a member, so it holds none.
/// </summary>
[System.Serializable]
public class Winner {
}
