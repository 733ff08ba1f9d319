/*
 * Leaves a trail of fading sprite copies behind _target. A fixed ring of _count hidden clones is
 * reused, with one clone placed per tick while active is set.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class MotionShadow : MonoBehaviour {
    public SpriteRenderer _target;
    public Material _material;
    public int _count;
    public Color _startColor;
    public Color _endColor;
    public float _duration;

    List<SpriteRenderer> sprites;
    float interval;
    int currentIndex = 0;
    public bool active = false;
    
    void Start ()
    {
        sprites = new List<SpriteRenderer>(_count);
        for (int i = 0; i < _count; i++)
        {
            GameObject go = new GameObject("ShadowClone" + i);
            SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
            sr.material = _material;
            sprites.Add(sr);
            go.SetActive(false);
        }
        // Ticks every _duration/_count seconds. With 0.5 and 5 that is every 0.1 s, so a clone's
        // fade ends just as the ring returns to it. _count must be above zero.
        InvokeRepeating("Swap", 0f, _duration / _count);
    }

    void Swap ()
    {
        if (!active) return;
        SpriteRenderer s = sprites[currentIndex];
        currentIndex = (currentIndex + 1) % _count;
        s.sprite = _target.sprite;
        s.transform.position = _target.transform.position;
        s.transform.rotation = _target.transform.rotation;
        // The clones have no parent, so the target's world scale is copied into localScale.
        s.transform.localScale = _target.transform.lossyScale;
        s.color = _startColor;
        s.gameObject.SetActive(true);
        // Stops any fade still running on a reused clone before starting a new one.
        s.DOKill();
        s.DOColor(_endColor, _duration).OnComplete(() => Remove(s));
    }

    void Remove (SpriteRenderer s)
    {
        s.gameObject.SetActive(false);
    }
}
