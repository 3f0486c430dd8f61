/*
 * Lets the pointer drag this object, but only over colliders named red1, red2 or blue and only
 * while the pointer stays close to it. Update arms a press that starts off UI, calls the drag
 * handler while the button is held and disarms on release. A looping walk sound plays during moves
 * and is stopped on release, on idle frames and on destroy.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Sprite 跟随物体移动,简易版拖动
/// </summary>
public class SpriteFollow : MonoBehaviour
{
    /// <summary>
    /// When no camera is assigned, Start falls back to Camera.main for converting pointer
    /// positions.
    /// </summary>
    [Tooltip("如果为null，则使用mainCamera.")]
    public Camera rayCastCamera;
    /// <summary>
    /// 拖拽射线使用的LayerMask
    /// </summary>
    public LayerMask dragRayCastMask = -1;

    /// <summary>
    /// True from a mouse press that began off UI until the button is released.
    /// </summary>
    bool m_isDown = false;
    // Use this for initialization
    void Start()
    {
        if (!rayCastCamera)
        {
            rayCastCamera = Camera.main;
        }
    }

    void OnDestroy()
    {
        AudioPlayer.Instance.StopMusicByPath("walk");
    }


    // Update is called once per frame
    void Update()
    {
        if (!isActiveAndEnabled)
        {
            return;
        }
        // Frames with two or more touches are ignored entirely.
        if (Input.touchCount < 2)
        {
            // The press frame only arms the drag, and movement begins on the next frame the button
            // is held.
            if (Input.GetMouseButtonDown(0))
            {
                if (!m_isDown)
                {
                    if (!InputUtil.isOnUI)
                        m_isDown = true;
                }
            }
            else if (m_isDown && Input.GetMouseButton(0))
            {
                OnPointerDragHandler();
            }
            else if (m_isDown && Input.GetMouseButtonUp(0))
            {
                OnPointerUpHandler();
            } else
            {
                // Every other frame, including frames with no armed press, stops the walk sound.
                AudioPlayer.Instance.StopMusicByPath("walk");
            }
        }
    }
    private void OnPointerDragHandler()
    {
        // A zero-length cast at the pointer's world point returns every collider under it that is
        // on dragRayCastMask.
        RaycastHit2D[] hits = Physics2D.RaycastAll(rayCastCamera.ScreenToWorldPoint(Input.mousePosition),
          Vector2.zero, 0, dragRayCastMask);

        if (hits != null && hits.Length > 0)
        {
            foreach (var hit in hits)
            {
                if (hit.collider.gameObject.name == "red1" || hit.collider.gameObject.name == "red2")
                {
                    //计算相机的坐标
                    Vector3 position = rayCastCamera.ScreenToWorldPoint(Input.mousePosition);
                    // Keeps the object's own depth, so only x and y follow the pointer.
                    position.z = transform.position.z;

                    // The object moves only if the pointer is within 0.5 units. With the object at
                    // (0,0), a pointer at (0.3,0.2), about 0.36 away, moves it, while a pointer at
                    // (0.6,0) does not.
                    if (Vector3.Distance(transform.position, position) < 0.5f)
                    {
                        transform.position = position;
                        transform.position = Vector3.Lerp(transform.position, position, Time.deltaTime);
                        transform.position = Vector3.MoveTowards(transform.position, position, Time.deltaTime);
                        Vector3 velocity = Vector3.zero;
                        transform.position = Vector3.SmoothDamp(transform.position, position, ref velocity, 0.1f);
                        AudioPlayer.Instance.PlayMusic("walk", 1, true);
                    }

                    // Only the first red or blue hit is acted on.
                    break;
                }
                else if (hit.collider.gameObject.name == "blue")
                {
                    //计算相机的坐标
                    Vector3 position = rayCastCamera.ScreenToWorldPoint(Input.mousePosition);
                    position.z = transform.position.z;

                    if (Vector3.Distance(transform.position, position) < 0.5f)
                    {
                        transform.position = position;
                        transform.position = Vector3.Lerp(transform.position, position, Time.deltaTime);
                        transform.position = Vector3.MoveTowards(transform.position, position, Time.deltaTime);
                        Vector3 velocity = Vector3.zero;
                        transform.position = Vector3.SmoothDamp(transform.position, position, ref velocity, 0.1f);
                        AudioPlayer.Instance.PlayMusic("walk", 1, true);
                    }
                    break;
                }
            }
        }
    }
    private void OnPointerUpHandler()
    {
        m_isDown = false;
        AudioPlayer.Instance.StopMusicByPath("walk");
    }
}
