/// <summary>Told by MultiplayerController how the search for an online game goes.</summary>
public interface LobbyListener {
    void StartUpCommunication(int communicationType);
    void OpponentNotFound();
    void FindingGameCanceled();
}
