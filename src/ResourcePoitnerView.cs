/*
 * Controls a blinking pointer marker. StartBlinking shows it with a darkened copy of the current
 * player's color, and StartBlinkingForTeleport shows it with no sprite. StopBlinking resets the
 * rotation, background, particles and sprite, then hides the marker.
 */
using UnityEngine;

public class ResourcePoitnerView : ExtendedMonoBehaviour
{
    public ParticleSystem PartriclePoitner;
    public SpriteRenderer SpriteRenderer;
    public ResourceBackgroundShapeView BackgroundShapeManager;

    public void StartBlinking(Sprite sprite = null)
    {
        GameObject.SetActive(true);
        if (sprite)
        {
            SpriteRenderer.sprite = sprite;
        }

        SpriteRenderer.color = ChangeColorBrightness(GameWorkflow.Instance.CurrentPlayerTurn.Color, 0.4f);

        // With no sprite passed in, the player's background shape is shown and the rotation is
        // left as it is.
        if (sprite == null)
        {
            BackgroundShapeManager.ShowActiveBacgroundForPlayer(GameWorkflow.Instance.CurrentPlayerTurn);
        }
        else
        {
            transform.rotation = Quaternion.identity;
        }

        PartriclePoitner.Play(withChildren: true);
    }

    public void StartBlinkingForTeleport()
    {
        GameObject.SetActive(true);
        SpriteRenderer.sprite = null;

        transform.rotation = Quaternion.identity;

        PartriclePoitner.Play(withChildren: true);
    }

    public void StopBlinking()
    {
        transform.localEulerAngles = Vector3.zero;
        BackgroundShapeManager.Hide();
        PartriclePoitner.Stop(withChildren: true);
        SpriteRenderer.sprite = null;
        GameObject.SetActive(false);
    }
    
    public static Color ChangeColorBrightness(Color color, float correctionFactor)
    {
        var red = color.r;
        var green = color.g;
        var blue = color.b;

        // If any channel is above 1, all three are read as 0–255 values and scaled to 0–1 first.
        // For example, (200, 100, 50) with factor 0.4 becomes about (0.31, 0.16, 0.08).
        if (red > 1 || green > 1 || blue > 1)
        {
            red /= 255;
            green /= 255;
            blue /= 255;
        }

        red *= correctionFactor;
        green *= correctionFactor;
        blue *= correctionFactor;

        // Alpha is not copied over: the three-argument Color constructor sets it to 1.
        return new Color(red, green, blue);
    }
}
