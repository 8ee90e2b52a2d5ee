/*
 * Types for reaching saved games through Google Play Games: ISavedGameClient opens, reads,
 * commits, lists and deletes saves by their metadata, and reports each outcome through a callback
 * that carries a status code. When an open hits a conflict, automatic resolution picks a version
 * by ConflictResolutionStrategy. Manual resolution instead hands both versions to a
 * ConflictCallback, which answers through the IConflictResolver it receives.
 */
namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// Receives both conflicting versions, each as metadata plus raw bytes, together with the
    /// resolver used to settle them.
    /// </summary>
    public delegate void ConflictCallback(IConflictResolver resolver, ISavedGameMetadata original, byte[] originalData, ISavedGameMetadata unmerged, byte[] unmergedData);

    public enum ConflictResolutionStrategy
    {
        UseLongestPlaytime = 0,
        UseOriginal = 1,
        UseUnmerged = 2,
        UseManual = 3,
        UseLastKnownGood = 4,
        UseMostRecentlySaved = 5,
    }

    public interface IConflictResolver
    {
        /// <summary>
        /// ChooseMetadata keeps one of the existing versions, while ResolveConflict also supplies a
        /// metadata update and replacement bytes.
        /// </summary>
        void ChooseMetadata(ISavedGameMetadata chosenMetadata);
        void ResolveConflict(ISavedGameMetadata chosenMetadata, SavedGameMetadataUpdate metadataUpdate, byte[] updatedData);
    }

    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, System.Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        /// <summary>
        /// Unlike the automatic overload, this one takes a conflict callback and a separate
        /// completion callback.
        /// </summary>
        void OpenWithManualConflictResolution(string filename, DataSource source, bool prefetchDataOnConflict, ConflictCallback conflictCallback, System.Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback);
        void ReadBinaryData(ISavedGameMetadata metadata, System.Action<SavedGameRequestStatus, byte[]> completedCallback);
        void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI, System.Action<SelectUIStatus, ISavedGameMetadata> callback);
        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, System.Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void FetchAllSavedGames(DataSource source, System.Action<SavedGameRequestStatus, System.Collections.Generic.List<ISavedGameMetadata>> callback);
        void Delete(ISavedGameMetadata metadata);
    }

    public interface ISavedGameMetadata
    {
        bool IsOpen { get; }
        string Filename { get; }
        string Description { get; }
        string CoverImageURL { get; }
        System.TimeSpan TotalTimePlayed { get; }
        System.DateTime LastModifiedTimestamp { get; }
    }

    public enum SavedGameRequestStatus
    {
        /// <summary>
        /// Success is the only positive value; every error is negative.
        /// </summary>
        Success = 1,
        TimeoutError = -1,
        InternalError = -2,
        AuthenticationError = -3,
        BadInputError = -4,
    }

    public enum SelectUIStatus
    {
        SavedGameSelected = 1,
        UserClosedUI = 2,
        /// <summary>
        /// Error codes here don't line up with SavedGameRequestStatus: InternalError is -1 here but
        /// -2 there, and TimeoutError is -2 here but -1 there, so compare them by name, not by
        /// number.
        /// </summary>
        InternalError = -1,
        TimeoutError = -2,
        AuthenticationError = -3,
        BadInputError = -4,
    }
}
