/*
 * Shows and hides a bug-report panel and routes its two buttons to the UniTaskSample on the same
 * object. That component captures the screenshot on open, clears the fields on close and sends the
 * report. Instance holds the most recently awakened panel.
 */
using System.IO.Compression;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Debug 面板控制器
/// </summary>
public class DebugPanel : MonoBehaviour
{
  UniTaskSample uniTaskSample;
  public Button btnEnter;
  public Button btnCancel;
  public FMODUnity.EventReference soundFull;

  public static DebugPanel Instance;
  public UnityEngine.Events.UnityEvent onOpenEvent;
  public UnityEngine.Events.UnityEvent onCloseEvent;

  private void Awake()
  {
    Instance = this;
    uniTaskSample = GetComponent<UniTaskSample>();
  }

  // Start is called before the first frame update
  void Start()
  {
    btnEnter.onClick.AddListener(() => CreateBugReportTheadToForum());
    btnCancel.onClick.AddListener(() => Close());
  }
  public void Open()
  {
    gameObject.SetActive(true);
    uniTaskSample.Open();
    onOpenEvent?.Invoke();
  }

  public void Close()
  {
    uniTaskSample.Close();
    gameObject.SetActive(false);
    onCloseEvent?.Invoke();
  }

  public void CreateBugReportTheadToForum()
  {
    // A false result means the title or description was empty; the configured sound then plays as
    // feedback.
    if (!uniTaskSample.CreateBugReportTheadToForum())
      AudioManager.Instance.PlayOneShotUI(soundFull, Vector3.zero);
  }
}
