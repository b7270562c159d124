/*
 * Declares a contract exposing a settable PlayFabId string for a selected friend.
 */
namespace Assets.Scripts.UI.Panels_components.Friends
{
    public interface ISelectedFriend
    {
        string PlayFabId { get; set; }
    }
}
