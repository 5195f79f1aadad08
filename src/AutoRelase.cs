/*
 * Despawns its object from GameManager's UI spawn pool lifeTime seconds after the object is
 * enabled or StartAutoRelease is called; disabling the object stops the timer.
 */
using UnityEngine;

public class AutoRelase : MonoBehaviour {
    float startTime;
    bool autoRelase;
    public float lifeTime = 2f;

    void OnEnable()
    {
        startTime = Time.time;
        autoRelase = true;
    }

    void OnDisable()
    {
        startTime = 0;
        autoRelase = false;
    }

    public void StartAutoRelease()
    {
        startTime = Time.time;
        autoRelase = true;
    }

    void AutoRelease()
    {
        startTime = 0;
        autoRelase = false;

        // Despawns only while the pool still counts the object as spawned, so it is not despawned
        // a second time.
        if (GameManager.Instance.GetUISpawnPool().IsSpawned(transform))
        {
            GameManager.Instance.GetUISpawnPool().Despawn(transform);
        }
    }

    void Update () {
        if (Time.time - startTime >= lifeTime && autoRelase)
        {
            AutoRelease();
        }
    }
}
