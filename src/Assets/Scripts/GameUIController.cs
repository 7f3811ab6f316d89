/*
 * Button handlers that show or hide the options panel, quit, and switch the window's topmost state
 * by title; that state starts on, so the first click turns it off.
 */
using UnityEngine;

public class GameUIController : MonoBehaviour
{
    [SerializeField]
    private GameObject m_optionsUI = null;
    [SerializeField]
    private AlwaysOnTop m_alwaysOnTopScript = null;

    private bool _onTop = true;

    public void OnShowClick()
    {
        m_optionsUI.SetActive(!m_optionsUI.activeSelf);
    }

    public void OnTopClick()
    {
        _onTop = !_onTop;
        m_alwaysOnTopScript.AssignTopmostWindow("Ixdevia3D", _onTop);
    }

    public void OnExitClick()
    {
        Application.Quit();
    }


}
