namespace PlayFab.ClientModels
{
    /// <summary>
    /// Options for which revision of the CloudScript to run. Specifying a revision other than the default (latest) opens the player to
    /// the possibility of code injection by another CloudScript, Title, player Entity (if logged in to an account), or other PlayFab
    /// authenticated API caller. By specifying a CloudScript revision number, you can prevent cheating in this way. Note, however,
    /// that by specifying the currently published revision ("Live"), your title will also follow the CloudScript published on PlayFab's
    /// web admin panel.
    /// </summary>
    public enum CloudScriptRevisionOption
    {
        /// <summary>
        /// Live is the zero value, so default(CloudScriptRevisionOption) selects the live revision.
        /// </summary>
        Live,
        Latest,
        Specific
    }

    /// <summary>
    /// Two-letter continent codes, with Antarctica included as AN.
    /// </summary>
    public enum ContinentCode
    {
        AF,
        AN,
        AS,
        EU,
        NA,
        OC,
        SA
    }
}
