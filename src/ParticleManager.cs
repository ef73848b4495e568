/*
 * Keeps prefab particle systems in particleList and spawns instances through LeanPool.
 * InitializeSceneParticles spawns the prefabs with a given tag into usedParticles, stopped. The
 * named PlayUIParticle, PlayParticleAt and StopParticle calls then look those instances up, so
 * they need initialization first. PlayParticleManyTimes instead spawns a fresh pooled copy per
 * call and despawns it when its run ends.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Lean.Pool;
public class ParticleManager : MonoBehaviour
{
    public List<GameObject> particleList;
    public List<GameObject> usedParticles = new List<GameObject>();
    void Start()
    {

    }

    void Update()
    {

    }

    public void InitializeSceneParticles(string particleTag)
    {
        List<GameObject> initializeParticles = particleList.Select(x => x).Where(x => x.gameObject.tag == particleTag).ToList();

        // index starts at the current count so it points at the entry just appended, even when the
        // method is called again for another tag.
        int index = usedParticles.Count;
        for (int i = 0; i < initializeParticles.Count; i++)
        {
            usedParticles.Add(LeanPool.Spawn(initializeParticles[i], initializeParticles[i].transform.position, initializeParticles[i].transform.localRotation));
            usedParticles[index].GetComponent<ParticleSystem>().Stop();

            if (usedParticles[index].gameObject.tag == "UIParticle")
            {
                // Instances tagged UIParticle are moved under the scene object named Particle
                // Canvas.
                usedParticles[index].transform.SetParent(GameObject.Find("Particle Canvas").transform);
            }

            index++;
        }
    }

    public void ResetParticles()
    {
        // Only the references are dropped; nothing is despawned or stopped here.
        usedParticles = new List<GameObject>();
    }

    public void PlayParticleManyTimes(string name, Vector3 pos)
    {
        // Takes the first prefab with this name; indexing the empty result throws when none
        // matches.
        GameObject targetParticle = particleList.Select(x => x).Where(x => x.gameObject.name == name).ToList()[0];

        Vector3 particleZPos = new Vector3(pos.x, pos.y, pos.z + 0.2f);

        GameObject spawnedParticle = LeanPool.Spawn(targetParticle, targetParticle.transform.position, targetParticle.transform.rotation);
        spawnedParticle.transform.position = particleZPos;

        spawnedParticle.GetComponent<ParticleSystem>().Play();

        // One copy lives for the system duration plus its constant start lifetime, so the last
        // emitted particles can finish: 1 s plus 0.5 s gives a despawn after 1.5 s.
        float duration = targetParticle.GetComponent<ParticleSystem>().main.duration + targetParticle.GetComponent<ParticleSystem>().main.startLifetime.constant;

        LeanTween.delayedCall(duration, () =>
         {
             LeanPool.Despawn(spawnedParticle);
         });
    }

    public void PlayUIParticleMove(string name, Vector3 startPos, Vector3 destPos, bool loop, float delay)
    {
        GameObject particle = usedParticles.Select(x => x).Where(x => x.gameObject.name == name).ToList()[0];

        RectTransform particleRect = particle.GetComponent<RectTransform>();

        Vector3 startScreenPos = RectTransformUtility.WorldToScreenPoint(Camera.main, startPos);
        Vector3 endScreenPos = RectTransformUtility.WorldToScreenPoint(Camera.main, destPos);

        particleRect.transform.position = startScreenPos;

        // The move waits for delay, but Play below runs at once, so the particle emits at the
        // start point during the delay and stops on arrival.
        LeanTween.value(particle, value =>
        {
            particleRect.transform.position = value;
        }, startScreenPos, endScreenPos, 0.5f).setOnComplete(() =>
        {
            particle.GetComponent<ParticleSystem>().Stop();
        }).setDelay(delay);

        var main = particle.GetComponent<ParticleSystem>().main;
        main.loop = loop;

        particle.GetComponent<ParticleSystem>().Play();
    }

    public void PlayUIParticleAt(string name, Vector3 pos, bool loop, float duration, float delay = 0)
    {
        GameObject particle = usedParticles.Select(x => x).Where(x => x.gameObject.name == name).ToList()[0];
        RectTransform particleRect = particle.GetComponent<RectTransform>();
        Vector3 screenPos = RectTransformUtility.WorldToScreenPoint(Camera.main, pos);
        particleRect.transform.position = screenPos;

        var main = particle.GetComponent<ParticleSystem>().main;
        main.loop = loop;

        // Plays after delay and stops at duration plus delay: a duration of 2 with a delay of 0.5
        // runs from 0.5 s to 2.5 s.
        LeanTween.delayedCall(delay, () =>
        {
            particle.GetComponent<ParticleSystem>().Play();
        });

        LeanTween.delayedCall(duration + delay, () =>
        {
            particle.GetComponent<ParticleSystem>().Stop();
        });
    }

    public void PlayParticleAt(string name, Vector3 pos, bool changeToWorldSpace, bool loop)
    {
        GameObject particle = usedParticles.Select(x => x).Where(x => x.gameObject.name == name).ToList()[0];

        if (changeToWorldSpace)
        {
            // ScreenToWorldPoint takes pos.z as the distance from the camera. The result then
            // moves 1 along z here and 0.2 more below, 1.2 in total.
            var worldPos = Camera.main.ScreenToWorldPoint(pos);
            pos = new Vector3(worldPos.x, worldPos.y, worldPos.z + 1.0f);
        }

        pos = new Vector3(pos.x, pos.y, pos.z + 0.2f);

        particle.transform.position = pos;

        var main = particle.GetComponent<ParticleSystem>().main;
        main.loop = loop;

        particle.GetComponent<ParticleSystem>().Play();
    }

    public void StopParticle(string name)
    {
        Debug.Log(name);
        GameObject particle = usedParticles.Select(x => x).Where(x => x.gameObject.name == name).ToList()[0];
        particle.GetComponent<ParticleSystem>().Stop();
    }
}
