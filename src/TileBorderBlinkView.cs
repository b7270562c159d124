/*
 * Moves particle effects along a tile's border to make it blink. When enabled, a random-blink loop
 * repeatedly waits a random time, picks one range and moves the first particle effect along it
 * over TimeToLive seconds. RunBlinkAround, called from outside, plays the particle effects and
 * moves the first three along the first three ranges at once. Neither kind of blink starts while
 * the board is loading from a save.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameBoard.Logic;
using GameBoard.Logic.Decks.Tile;
using UnityEngine;

[Serializable]
public class BorderBlinkRange
{
    public Vector3 FromVector;
    public Vector3 ToVector;
}

public class TileBorderBlinkView : MonoBehaviour
{
    public List<BorderBlinkRange> Ranges;
    public float TimeToLive = 1f;
    public List<ParticleSystem> ParticleEffects;
    /// <summary>
    /// Just a time range between blinking on a tile. 
    /// x - from(5 seconds), y - to (10 seconds)
    /// </summary>
    public Vector2 RandomTimeRange;
    
    private bool _enableBlink;
    private bool _enableBlinkAround;
    private BorderBlinkRange _currentBlinkRange; 
    private float _timeToLive;
    private ParticleSystem _particleEffect;
	
    private bool globalDisable = false;

	void Start ()
	{
	    // Random blinks move only the first particle effect, so ParticleEffects needs at least one
	    // entry.
	    _particleEffect = ParticleEffects[0];
	}
	
	void Update () 
    {
	}

	void GlobalDisable()
	{
		globalDisable = false;
	}
	
	private IEnumerator RandomBlink()
    {
        // Don't blink while the game is being resumed
        while (Board.IsBoardLoadingFromSave)
        {
            // The loading flag is checked every ten seconds, so random blinking can begin up to
            // ten seconds after loading ends.
            yield return new WaitForSeconds(10);
        }

        while (true)
        {
            //should not blink anything if it's blinking
            if (_enableBlink)
            {
                yield return null;
            }

            // The float overload picks a wait between x and y, counted down in frame time; for a 5
            // to 10 range a draw of 7.3 waits about 7.3 seconds.
            float randomTime = UnityEngine.Random.Range(RandomTimeRange.x, RandomTimeRange.y);
            while ((randomTime -= Time.deltaTime) > 0)
            {
                yield return null;
            }
            
            // The integer overload excludes its maximum, so every index can be chosen; an empty
            // Ranges list throws here.
            BorderBlinkRange randomBorderBlinkRange = Ranges[UnityEngine.Random.Range(0, Ranges.Count)];
            RunBlink(randomBorderBlinkRange);

            yield return null;
        }
    }

    private void RunBlink(BorderBlinkRange borderBlinkRange)
    {
        _enableBlink = true;
        _currentBlinkRange = borderBlinkRange;
        _timeToLive = TimeToLive;
        _particleEffect.Play(true);
        StartCoroutine(Blink());
    }

    private IEnumerator Blink()
    {
        while (_timeToLive > 0f)
        {
            _timeToLive -= Time.deltaTime;
            // The lerp factor falls from 1 to 0, so the effect starts at ToVector and ends at
            // FromVector; with TimeToLive 1, after 0.25 s it sits three quarters of the way toward
            // ToVector.
            _particleEffect.transform.localPosition = Vector3.Lerp(_currentBlinkRange.FromVector, 
                _currentBlinkRange.ToVector, 
                _timeToLive/TimeToLive);
            yield return new WaitForEndOfFrame();
        }
        _enableBlink = false;
    }

    private IEnumerator BlinkAround()
    {
        // Only idle effects are started; the loop below then indexes three effects and three
        // ranges, so both lists need at least three entries.
        foreach (var particle in ParticleEffects.Where(particle => !particle.isPlaying))
        {
            particle.Play();
        }
        // This countdown shares _timeToLive with Blink, so if both run together each one's
        // decrement shortens the other.
        while (_timeToLive > 0f)
        {
            _timeToLive -= Time.deltaTime;
            ParticleEffects[0].transform.localPosition = Vector3.Lerp(Ranges[0].FromVector, 
                Ranges[0].ToVector, 
                _timeToLive/TimeToLive);
            ParticleEffects[1].transform.localPosition = Vector3.Lerp(Ranges[1].FromVector, 
                Ranges[1].ToVector, 
                _timeToLive/TimeToLive);
            ParticleEffects[2].transform.localPosition = Vector3.Lerp(Ranges[2].FromVector, 
                Ranges[2].ToVector, 
                _timeToLive/TimeToLive);
            yield return new WaitForEndOfFrame();
        }
        _enableBlinkAround = false;
    }

    public void RunBlinkAround()
    {
        if (Board.IsBoardLoadingFromSave)
        {
            return;
        }
        _enableBlinkAround = true;
        _timeToLive = TimeToLive;
        StartCoroutine(BlinkAround());
    }


    private void OnEnable()
    {
        // Started by name because Unity's StopCoroutine with a string only stops coroutines
        // started the same way.
        StartCoroutine("RandomBlink");
    }

    private void OnDisable()
    {
        StopCoroutine("RandomBlink");
    }
}
