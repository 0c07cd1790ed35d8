using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game controller: the variant, the saved balance and the state of the run that the menu reads.
/// The gameplay that moves the run on is not part of these scripts.
/// </summary>
public class mc : BaseSceneManager<mc>
{
    public GameType gameId;
    public int currency;
    public Image progression;
    public int currentPlatformId;
    public GameObject winMenu;
    public bool isGameStarted;
    public ParticleSystem confetti;

    void Awake()
    {
        currency = PlayerPrefs.GetInt("currency");
    }

    public void AddMoney(int value)
    {
        currency += value;
        PlayerPrefs.SetInt("currency", currency);
        PlayerPrefs.Save();
        BaseSceneManager<UI>.Instance.SetCurrencyValue(currency);
    }

    public void Revive()
    {
        isGameStarted = true;
    }

    public void PlayConfetti()
    {
        confetti.Play();
    }

    /// <summary>
    /// Brings the menu up to date with the challenges, as UI.Start does.
    /// </summary>
    public void UpdateParameters()
    {
        BaseSceneManager<UI>.Instance.ClaimRewards();
        BaseSceneManager<UI>.Instance.filledShop.fillAmount = BaseSceneManager<UI>.Instance.fillAmount;
    }
}
