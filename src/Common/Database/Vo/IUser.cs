/*
 * Getters that give external systems a user's id, level and language.
 */
namespace Common.Database.Vo
{
    public interface IUser
    {
        long GetUserIdForExternalSystem();
        int GetLevelForExternalSystem();
        eLanguage GetLanguageForExternalSystem();
    }
}
