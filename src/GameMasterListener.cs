/// <summary>Told by MultiplayerController when a sign-in attempt ends.</summary>
public interface GameMasterListener {
    void GPLoggedIn(bool loggedIn);
}
