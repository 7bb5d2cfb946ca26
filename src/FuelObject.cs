/*
 * Fuel barrel for fuel mode. Each frame it moves the HUD barrel marker to match its lane and shows
 * or hides the marker by distance ahead of the car. On pickup it refills health and rides on the
 * car briefly; if missed, it spawns the next barrel and returns to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FuelObject : MonoBehaviour
{
    Vector2 pos;
    Rect dimension;
    public FloatingItem floatItem;

    void LateUpdate()
    {
        if (UIManager.GameState == eGameState.STATE_OVER)
        {
            this.Recycle();
        }
        pos = UIManager.Instance.barrelImage.rectTransform.anchoredPosition;
        // World x maps to marker x by 11.5, so a barrel at x 4 puts the marker at 46.
        pos.x = this.transform.position.x * 11.5f;

        float length = this.transform.position.z - PlayerController.Car.transform.position.z;
        dimension.height = length * 0.5f;

        // The marker shows from 64 to 300 units ahead and hides within 64. Beyond 300 its
        // visibility is left as it was.
        if (length > 64f && length < 300f && !UIManager.Instance.barrelImage.gameObject.activeSelf)
        {
            UIManager.Instance.barrelImage.gameObject.SetActive(true);
        }
        if (length < 64f)
        {
            UIManager.Instance.barrelImage.gameObject.SetActive(false);
        }

        UIManager.Instance.barrelImage.rectTransform.anchoredPosition = pos;
    }

    void OnEnable()
    {
        floatItem.enabled = true;
        dimension = UIManager.Instance.barrelImage.rectTransform.rect;
        dimension.height = 1f;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            AudioController.Play("Fuel");
            // Refills health by 0.2.
            PlayerController._Instance.RefillHealth(0.2f);
            StartCoroutine("Retrieve");
        }
        else if(other.CompareTag("Limit"))
        {
            GameManager.Instance.SpawnFuel();
            this.Recycle();
        }
    }

    /// <summary>
    /// The barrel is parented at a fixed offset above the car so it is seen riding along. It waits
    /// 0.5 s with camera 2 and 1 s otherwise, then detaches and spawns the next barrel before
    /// returning to the pool.
    /// </summary>
    IEnumerator Retrieve()
    {
        var pos = new Vector3(0f, 2.34f, -3.2f);
        floatItem.enabled = false;
        this.transform.parent = PlayerController.Car.transform;
        this.transform.localPosition = pos;
        yield return new WaitForSeconds(PlayerPrefs.GetInt("Cam", 0) == 2 ? 0.5f : 1f);
        this.transform.parent = null;
        GameManager.Instance.SpawnFuel();
        this.Recycle();
    }
}
