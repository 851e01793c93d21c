/*
 * Turns a game piece's child object into a power-up. It sets the child's tag and asks the parent's
 * GamePieceScript to show a matching frame texture, so the parent must carry that component.
 * AssignTexture picks the tier, and each tier's method picks the power-up from its random
 * argument. Tier one uses frame set 1 and tier two's colour zapper uses frame set 2.
 */
using UnityEngine;

[System.Serializable]
public class PowerUp : MonoBehaviour {

    public Texture2D[] tierOnePowerUp;
    public Texture2D[] tierTwoPowerUp;
    public Color[] colors;
    public static int colorValue;
    public static int random;

    public void AssignTierOnePowerUp(int random)
    {
        // The component is looked up on the parent, not on this object; the as-cast yields null if
        // the parent lacks it.
        GamePieceScript script = gameObject.transform.parent.gameObject.GetComponent("GamePieceScript") as GamePieceScript;

        switch (random)
        {
            case 0:
                
                gameObject.tag = "Timer";
                script.SetFrameTexture (1, 0);

                break;

            case 1:

                gameObject.tag = "PlusSection";
                script.SetFrameTexture (1, 4);

                break;

            case 2:

                print ("Assign tier one power up value was 2.  Need to do something for that");

                break;
        }
    }

    public void AssignTierTwoPowerUp(int random, int color)
    {
        GamePieceScript script = gameObject.transform.parent.gameObject.GetComponent("GamePieceScript") as GamePieceScript;

        switch ( random )
        {
            case 0:
                
                gameObject.tag = "Randomizer";
                script.SetFrameTexture (1, 2);

                break;

            case 1:
                
                    gameObject.tag = "ColorZapper";

                    // display the plain old color on it
                switch (color)
                {
                    case 1:
                            script.SetFrameTexture (2, 0);
                        break;
                    case 2:
                            script.SetFrameTexture (2, 1);
                        break;
                    case 3:
                            script.SetFrameTexture (2, 2);
                        break;
                    case 4:
                            script.SetFrameTexture (2, 3);
                        break;
                    case 5:
                            script.SetFrameTexture (2, 4);
                        break;
                    case 6:
                            script.SetFrameTexture (2, 5);
                        break;
                    case 7:
                            script.SetFrameTexture (2, 6);
                        break;
                    case 8:
                            script.SetFrameTexture (2, 7);
                        break;
                }

                break;

            case 2:

                print ("Assign tier two power up value was 2.  Need to do something for that");

                break;
        }
    }

    public void AssignTexture(int tierNumber, int color, int gameMode)
    {
        switch (tierNumber)
        {
            case 1:
                            
                // Integer Random.Range excludes its upper bound, so this passes 0 or 1, giving
                // Timer or PlusSection.
                AssignTierOnePowerUp(Random.Range(0,2));
                break;

            case 2:

                // With integer bounds 0 and 1, Random.Range returns 0, which selects the
                // Randomizer case.
                AssignTierTwoPowerUp(Random.Range(0, 1), color);
                break;
        }
    }
}
