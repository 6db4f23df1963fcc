/*
 * Menu panel that publishes itself as the static instance and, on Awake, skins its close button,
 * background and three images with sprites from the shared UI reference object.
 */
using UnityEngine;
using UI = UnityEngine.UI;

public class InstructionsPanel : MenuPanel, IManageStart {

	public static InstructionsPanel instance;

	public UI.Image xButton;
	public UI.Image BackImage;
	public UI.Image A;
	public UI.Image B;
	public UI.Image C;

	public void ManageStart () {
		instance = this;
	}

	public int Priority () {
		return 0;
	}

	void Awake () {
		instance = this;

		// UIRefsAbstract.instance must already be set when this Awake runs, or these sprite
		// assignments throw.
		xButton.sprite = UIRefsAbstract.instance.CloseButtonSprite;
		BackImage.sprite = UIRefsAbstract.instance.SquarePanelBack;

		A.sprite = UIRefsAbstract.instance.ScoreBack;
		B.sprite = UIRefsAbstract.instance.ScoreBack;
		C.sprite = UIRefsAbstract.instance.ScoreBack;
	}

}
