namespace SpaceGame.Sprites
{
    /// <summary>
    /// What "team" does a sprite belong to. For now I'm limiting
    /// it to two options since there are only two "teams" involved
    /// in this game, but it can easily be expanded to match n number
    /// of teams later on.
    /// </summary>
    public enum Alliance
    {
        /// <summary>
        /// Bullets only hurt ships of the other alliance.
        /// </summary>
        Good,
        Bad
    }

    /// <summary>
    /// What sprite drawing state we've currently got.
    /// </summary>
    public enum SpriteDrawState
    {
        Normal,
        /// <summary>
        /// While a ship is Building, StrafingShip does not fire.
        /// </summary>
        Building, // State representing a ship jumping in.
        Shooting,
        Hit,
        Exploding,
        Invisible
    }

    /// <summary>
    /// Determines whether Sprite Ship can collide with other stuffz.
    /// </summary>
    public enum SpriteInteractionState
    {
        Active,
        /// <summary>
        /// Ignored sprites take no hits, and strafing enemies stop firing at an ignored target.
        /// </summary>
        Ignore
    }

    /// <summary>
    /// Moves the stars around.
    /// </summary>
    public enum StarMovement
    {
        TopToBottom,
        RightToLeft,
        ThreeDee
    }
}
