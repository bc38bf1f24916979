/// <summary>Gets the messages of a running online match from MultiplayerController.</summary>
public interface UpdateListener {
    void PlayerLeftGame();
    void OpponentLeftGame();
    /// <summary>
    /// The ball's position comes as two ushorts (0 to 65535), while every other field fits in one
    /// byte. Each player sends position, rotation, velocity and angular values, plus one more
    /// rotation, ARot.
    /// </summary>
    void HostUpdateReceived(byte messageOrder, ushort bBallPosX, ushort bBallPosY, byte bBallRotZ, byte bBallVelX, byte bBallVelY, byte bBallAng, byte p1pgBPosX, byte p1pgBPosY, byte p1pgBRotZ, byte p1pgBVelX, byte p1pgBVelY, byte p1pgBAng, byte p1pgARot, byte p1cBPosX, byte p1cBPosY, byte p1cBRotZ, byte p1cBVelX, byte p1cBVelY, byte p1cBAng, byte p1cARot, byte p1Score, byte p2Score, byte gameTime, byte possTime, byte ballPoss);
    void ClientUpdateReceived(byte messageOrder, byte p2pgBPosX, byte p2pgBPosY, byte p2pgBRotZ, byte p2pgBVelX, byte p2pgBVelY, byte p2pgBAng, byte p2pgARot, byte p2cBPosX, byte p2cBPosY, byte p2cBRotZ, byte p2cBVelX, byte p2cBVelY, byte p2cBAng, byte p2cARot);
    /// <summary>
    /// Carries the same fourteen fields as ClientUpdateReceived, for the second team's point guard
    /// and centre.
    /// </summary>
    void HostCorrectionReceived(byte messageOrder, byte p2pgBPosX, byte p2pgBPosY, byte p2pgBRotZ, byte p2pgBVelX, byte p2pgBVelY, byte p2pgBAng, byte p2pgARot, byte p2cBPosX, byte p2cBPosY, byte p2cBRotZ, byte p2cBVelX, byte p2cBVelY, byte p2cBAng, byte p2cARot);
    /// <summary>
    /// Team, point guard face and centre face follow the order of GlobalMaster.myMPTeamInfo. As a
    /// ushort, oppRating cannot be negative, which matches NewRating never returning below 0.
    /// </summary>
    void HostTeamInfoReceived(byte messageVersion, byte teamJersey, byte pgFace, byte cFace, ushort oppRating);
    void ClientTeamInfoReceived(byte messageVersion, byte teamJersey, byte pgFace, byte cFace, ushort oppRating);
    /// <summary>
    /// Each stat comes as a P1 then P2 pair of single bytes, so no value above 255 fits.
    /// </summary>
    void GameOverReceived(byte statP1Poss, byte statP2Poss, byte statP1Shots, byte statP2Shots, byte statP1Accuracy, byte statP2Accuracy, byte statP1Steals, byte statP2Steals);
}
