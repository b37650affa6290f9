using System.Collections.Generic;
using Bellaria.Facebook;
using Facebook.Unity;
using RaceCentral.Azure;
using RaceCentral.Azure.Models;
using UnityEngine;

/// <summary>
/// Avatar, team and league sprites by code. Their art is missing, so each is a blank placeholder
/// sprite named by its code, the same sprite for the same code. Facebook profile pictures come
/// from the Facebook SDK.
/// </summary>
public class AvatarManager : MonoBehaviour
{
    public static AvatarManager instance;

    public delegate void AvatarChangeHandler(Sprite avatar);
    public static event AvatarChangeHandler OnAvatarChange;

    private const string DEFAULT_AVATAR = "AVATAR1";
    private const string FACEBOOK_AVATAR = "FACEBOOK";

    private readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();
    private Sprite currentAvatar;

    /// <summary>
    /// The player's own avatar; its name is the avatar code sent to the backend. Setting it raises
    /// OnAvatarChange.
    /// </summary>
    public Sprite CurrentAvatar
    {
        get { return currentAvatar; }
        set
        {
            currentAvatar = value;
            if (OnAvatarChange != null)
            {
                OnAvatarChange(value);
            }
        }
    }

    void Awake()
    {
        instance = this;
        currentAvatar = GetSprite(DEFAULT_AVATAR);
    }

    void OnEnable()
    {
        LoginManager.OnPlayerLogin += LoginEventHandler;
    }

    void OnDisable()
    {
        LoginManager.OnPlayerLogin -= LoginEventHandler;
    }

    /// <summary>
    /// Returns the sprite of avatarCode at once. For the "FACEBOOK" code with a Facebook id,
    /// onPicture later gets the profile picture, if Facebook has one.
    /// </summary>
    public Sprite GetPlayerAvatar(string avatarCode, string facebookId, int size, GlobalUser.PictureFetchEventHandler onPicture)
    {
        if (avatarCode == FACEBOOK_AVATAR && !string.IsNullOrEmpty(facebookId))
        {
            FetchPicture(facebookId, size, onPicture);
        }
        return GetSprite(string.IsNullOrEmpty(avatarCode) ? DEFAULT_AVATAR : avatarCode);
    }

    public Sprite GetTeamAvatar(string code)
    {
        return GetSprite(code);
    }

    /// <summary>
    /// The icon of the league the points reach, named "LEAGUE" and the league index.
    /// </summary>
    public Sprite GetLeagueIcon(int leaguePoints)
    {
        return GetSprite("LEAGUE" + PlayerProgression.GetLeagueIndex(leaguePoints));
    }

    /// <summary>
    /// The login brings the player's stored avatar; the Facebook marker keeps the current one, which
    /// the player returns to after a Facebook logout.
    /// </summary>
    private void LoginEventHandler(LoginPlayerResult value)
    {
        string code = value.Player.AvatarCode;
        if (!string.IsNullOrEmpty(code) && code != FACEBOOK_AVATAR)
        {
            CurrentAvatar = GetSprite(code);
        }
    }

    private void FetchPicture(string facebookId, int size, GlobalUser.PictureFetchEventHandler onPicture)
    {
        string query = "/" + facebookId + "/picture?type=square&width=" + size + "&height=" + size;
        FB.API(query, HttpMethod.GET, result =>
        {
            if (string.IsNullOrEmpty(result.Error))
            {
                Texture2D texture = result.Texture;
                onPicture(Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f)));
            }
        });
    }

    private Sprite GetSprite(string code)
    {
        Sprite sprite;
        if (!sprites.TryGetValue(code, out sprite))
        {
            sprite = new Sprite() { name = code };
            sprites[code] = sprite;
        }
        return sprite;
    }
}
