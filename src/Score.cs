/*
 * Keeps one blip's score and shows it as text every frame. Each trail block adds
 * scoreIncreaseBase, and jump or slide bonuses add a fixed amount with a sound and particles.
 * Every gain goes through AddScore, which raises the shared high score.
 */
using UnityEngine;

public class Score : MonoBehaviour
{
    private bool verticalMultiplierActive;
    public int verticalMovementMultiplier = 2;
    public int scoreIncreaseBase = 10;

    private int score;
    public int jumpBonus = 100;
    public string scorePrefixString = "Score: ";
    public int slideBonus = 100;
    public float comboWindow = 1;

    public AudioClip jumpBonusSound;
    public AudioClip slideBonusSound;

    public Vector3 bonusParticleOffset = new Vector3(1f, 3f, -1f);

    public GameObject jumpBonusParticleEmitterPrefab;
    public GameObject slideBonusParticleEmitterPrefab;

    /// <summary>
    /// This field is static, so all Score objects share it and it survives RestartGame, while each
    /// new Score starts its own score at 0.
    /// </summary>
    public static int highScore = 0;


    // Use this for initialization
    void Start()
    {
    }

    private void AddScore(int points)
    {
        score += points;

        if (score > highScore)
        {
            highScore = score;
        }
    }

    public void SetVerticalMultiplierActive(bool newValue)
    {
        verticalMultiplierActive = newValue;
    }

    public void AddBlockScore()
    {
        if (verticalMultiplierActive)
        {
            // With the defaults, a block is worth 10 points, or 20 while the blip moves up or
            // down.
            AddScore(scoreIncreaseBase * verticalMovementMultiplier);
        }
        else
        {
            AddScore(scoreIncreaseBase);
        }
    }

    public void DoJumpBonus(Vector3 position)
    {
        audio.clip = jumpBonusSound;
        audio.Play();
        GameObject particles = (GameObject)Instantiate(jumpBonusParticleEmitterPrefab, position + bonusParticleOffset, Quaternion.identity);
        Destroy(particles, 0.5f);
        AddScore(jumpBonus);
    }

    public void DoSlideBonus(Vector3 position)
    {
        audio.clip = slideBonusSound;
        audio.Play();
        GameObject particles = (GameObject)Instantiate(slideBonusParticleEmitterPrefab, position + bonusParticleOffset, Quaternion.identity);
        Destroy(particles, 0.5f);
        AddScore(slideBonus);
    }


    // Update is called once per frame
    void Update()
    {
        this.gameObject.guiText.text = scorePrefixString + score;
    }
}
