/*
 * Runs the in-race HUD pieces: the stacked timer bars of active items, the floating score and coin
 * gain text, the score multiplier label, the GO! and 3-2-1 animations, the consumables button and
 * panel, and the pause and resume flow. When an item bar ends, UpdateBars shifts the other bars
 * into the freed slot through OrderBars and RellocateBar. Those methods swap widget references so
 * that each item's fields keep pointing at the slot where it is now drawn. Step methods such as
 * WaitForTextAdd, UpdateConsumiblesBtt and WaitForResume act on each call by comparing Time.time
 * or raceTime with timing fields set by their starters (TextAdd, ShowConsumiblesBtt, Resume).
 * Pause and the consumables panel pause the game through GameAttribute, and a resume only takes
 * effect after the countdown time has passed.
 */
using UnityEngine;
using System.Collections;

public partial class GUIController : MonoBehaviour {
	//PEDAZOS DE TEXTO INFORMATIVO DURANTE LA PARTIDA - ITEMS
	//Actualiza las posiciones de las barras de los ítems de forma dinámica
    private void UpdateBars(UISlider bar1, UISprite back1, UISprite fore1, UISprite icon1, UILabel number1, UISlider bar2, UISprite back2, UISprite fore2, UISprite icon2, UILabel number2, UISlider bar3, UISprite back3, UISprite fore3, UISprite icon3, UILabel number3, ref UISlider barEnding, ref UISprite backEnding, ref UISprite foreEnding, ref UISprite iconEnding, ref UILabel numberEnding) {
		//Controla que las barras de los ítems se coloquen en orden conforme a cuándo acaba cada uno.
		//El primero en salir es el que acabará antes, así que es el que está más arriba en la pantalla
        bool b1 = bar1 != barEnding && back1.enabled && bar1.GetComponent<UIWidget>().topAnchor.absolute > barEnding.GetComponent<UIWidget>().topAnchor.absolute;
        // Each flag is true when that bar is not the ending one, is shown (its background is
        // enabled) and has a larger top anchor offset than the ending bar. A bar with such a flag
        // has to shift one slot toward the ending bar's position.
        bool b2 = bar2 != barEnding && back2.enabled && bar2.GetComponent<UIWidget>().topAnchor.absolute > barEnding.GetComponent<UIWidget>().topAnchor.absolute;
        bool b3 = bar3 != barEnding && back3.enabled && bar3.GetComponent<UIWidget>().topAnchor.absolute > barEnding.GetComponent<UIWidget>().topAnchor.absolute;
        // With two movers, OrderBars shifts both of them. With one mover, it is copied into the
        // ending slot and its own old slot is hidden. With none, the ending slot itself is hidden.
        // Example: ending at offset 10 with bar2 at 20 and bar3 at 30 sets b2 and b3. The item
        // from bar2 ends up drawn at 10, the one from bar3 at 20, and the slot at 30 is hidden.
        if (b1 && b2) {
            OrderBars(bar1, back1, fore1, icon1, number1, bar2, back2, fore2, icon2, number2, ref barEnding, ref backEnding, ref foreEnding, ref iconEnding, ref numberEnding);
        } else if (b1 && b3) {
            OrderBars(bar1, back1, fore1, icon1, number1, bar3, back3, fore3, icon3, number3, ref barEnding, ref backEnding, ref foreEnding, ref iconEnding, ref numberEnding);
        } else if (b2 && b3) {
            OrderBars(bar2, back2, fore2, icon2, number2, bar3, back3, fore3, icon3, number3, ref barEnding, ref backEnding, ref foreEnding, ref iconEnding, ref numberEnding);
        } else if (b1) {
            RellocateBar(bar1, back1, fore1, icon1, number1, ref barEnding, ref backEnding, ref foreEnding, ref iconEnding, ref numberEnding);
            HideItemBar(barEnding.transform, iconEnding, numberEnding);
        } else if (b2) {
            RellocateBar(bar2, back2, fore2, icon2, number2, ref barEnding, ref backEnding, ref foreEnding, ref iconEnding, ref numberEnding);
            HideItemBar(barEnding.transform, iconEnding, numberEnding);
        } else if (b3) {
            RellocateBar(bar3, back3, fore3, icon3, number3, ref barEnding, ref backEnding, ref foreEnding, ref iconEnding, ref numberEnding);
            HideItemBar(barEnding.transform, iconEnding, numberEnding);
        } else {
			//El que se ha acabado ya no es una barra nueva que haya que colocar en orden, así que se esconde
      		HideItemBar(barEnding.transform, iconEnding, numberEnding);
		}
    }
    /// <summary>
    /// Moves two bars in order of their top anchor offsets, and the one nearer the ending slot goes
    /// into it first. RellocateBar hands back the vacated widgets through the ref parameters, so
    /// the second bar fills the first one's old slot, and that last vacated slot is then hidden.
    /// Example: bar1 at 30 and bar2 at 20 take the else branch, so bar2 moves into the ending slot
    /// and bar1 into bar2's old slot.
    /// </summary>
    private void OrderBars(UISlider bar1, UISprite back1, UISprite fore1, UISprite icon1, UILabel number1, UISlider bar2, UISprite back2, UISprite fore2, UISprite icon2, UILabel number2, ref UISlider barEnding, ref UISprite backEnding, ref UISprite foreEnding, ref UISprite iconEnding, ref UILabel numberEnding) {
        if (bar1.GetComponent<UIWidget>().topAnchor.absolute < bar2.GetComponent<UIWidget>().topAnchor.absolute) {
            RellocateBar(bar1, back1, fore1, icon1, number1, ref barEnding, ref backEnding, ref foreEnding, ref iconEnding, ref numberEnding);
            RellocateBar(bar2, back2, fore2, icon2, number2, ref barEnding, ref backEnding, ref foreEnding, ref iconEnding, ref numberEnding);
            HideItemBar(barEnding.transform, iconEnding, numberEnding);
        } else {
            RellocateBar(bar2, back2, fore2, icon2, number2, ref barEnding, ref backEnding, ref foreEnding, ref iconEnding, ref numberEnding);
            RellocateBar(bar1, back1, fore1, icon1, number1, ref barEnding, ref backEnding, ref foreEnding, ref iconEnding, ref numberEnding);
            HideItemBar(barEnding.transform, iconEnding, numberEnding);
        }
    }
    /// <summary>
    /// Copies the visible state of the staying bar onto the ending bar's widgets so the item now
    /// shows in the ending slot. The copied state is the fill value, colours, icon sprite and
    /// horizontal anchor, and count text. The ref parameters are then pointed at the staying
    /// widgets, so on return the ending set names the slot that was just emptied, ready for another
    /// move or to be hidden.
    /// </summary>
    private void RellocateBar(UISlider barStaying, UISprite backStaying, UISprite foreStaying, UISprite iconStaying, UILabel numberStaying, ref UISlider barEnding, ref UISprite backEnding, ref UISprite foreEnding, ref UISprite iconEnding, ref UILabel numberEnding) {
        barEnding.value = barStaying.value;
        backEnding.color = backStaying.color;
        foreEnding.color = foreStaying.color;
        iconEnding.spriteName = iconStaying.spriteName;
        iconEnding.leftAnchor.absolute = iconStaying.leftAnchor.absolute;
        numberEnding.text = numberStaying.text;
        UISlider bt = barStaying;
        UISprite bk = backStaying;
        UISprite fg = foreStaying;
        UISprite ic = iconStaying;
        UILabel nb = numberStaying;
        // Whichever enabled item owns the staying bar has all five of its widget fields repointed
        // to the ending slot, so later updates of that item write to the place where it is now
        // drawn. Only the first match is changed, and if no enabled item owns the bar, no item
        // field changes.
        if (barStaying == nitroBar && nitroEnable) {
            nitroBar = barEnding;
            nitroBackground = backEnding;
            nitroForeground = foreEnding;
            nitroIcon = iconEnding;
            nitroNumber = numberEnding;
        } else if (barStaying == magnetBar && magnetEnable) {
            magnetBar = barEnding;
            magnetBackground = backEnding;
            magnetForeground = foreEnding;
            magnetIcon = iconEnding;
            magnetNumber = numberEnding;
        } else if (barStaying == multScoreBar && multScoreEnable) {
            multScoreBar = barEnding;
            multScoreBackground = backEnding;
            multScoreForeground = foreEnding;
            multScoreIcon = iconEnding;
            multScoreNumber = numberEnding;
        } else if (barStaying == impulseBar && impulseEnable) {
            impulseBar = barEnding;
            impulseBackground = backEnding;
            impulseForeground = foreEnding;
            impulseIcon = iconEnding;
            impulseNumber = numberEnding;
        } else if (barStaying == shieldBar && shieldEnable) {
            shieldBar = barEnding;
            shieldBackground = backEnding;
            shieldForeground = foreEnding;
            shieldIcon = iconEnding;
            shieldNumber = numberEnding;
        }
        // After this swap the caller's ending references point at the vacated slot, which
        // OrderBars relies on to chain its second move.
        barEnding = bt;
        backEnding = bk;
        foreEnding = fg;
        iconEnding = ic;
        numberEnding = nb;
    }
    /// <summary>
    /// Acts only when the icon is hidden. It enables every direct child UISprite plus the icon and
    /// label, and replays the icon's scale tween. Calling it on a bar that is already shown does
    /// nothing, so the tween is not restarted.
    /// </summary>
    private void ShowItemBar(Transform item, UISprite itemIcon, UILabel itemLabel) {
        if (!itemIcon.enabled) {
            foreach (Transform child in item.transform) {
                UISprite sprite = child.gameObject.GetComponent<UISprite>();
                if (sprite != null) {
                    sprite.enabled = true;
                }
            }
            itemIcon.enabled = true;
            itemLabel.enabled = true;
            itemIcon.GetComponent<TweenScale>().ResetToBeginning();
            itemIcon.GetComponent<TweenScale>().PlayForward();
        }
    }
    /// <summary>
    /// Mirrors ShowItemBar without a tween. The icon's enabled state is the guard, so hiding an
    /// already hidden bar does nothing.
    /// </summary>
    private void HideItemBar(Transform item, UISprite itemIcon, UILabel itemLabel) {
        if (itemIcon.enabled) {
            foreach (Transform child in item.transform) {
                UISprite sprite = child.gameObject.GetComponent<UISprite>();
                if (sprite != null) {
                    sprite.enabled = false;
                }
            }
            itemIcon.enabled = false;
            itemLabel.enabled = false;
        }
    }
	
	//PEDAZOS DE TEXTO INFORMATIVO DURANTE LA PARTIDA - AÑADIDOS
	//Muestra el mensaje de score añadido o de monedas-llaves añadido
    public void TextAdd(string text, bool addCoins) {
        // When a message is already on screen, the new text is not shown yet but stored as the
        // single pending text, replacing any earlier pending one. The current message's countdown
        // is cut so it ends t seconds from now, and it fades with a larger step. Example: shown at
        // 10.0, a coin message at 10.3 gives scCountDown = 0.3 + 0.5 = 0.8. The message then ends
        // at 10.8, and ResetTextAdd shows the pending text.
        if (textAdd.gameObject.activeInHierarchy) {
            nextTextAdd = text;
            nextTextAddCoins = addCoins;
            float t = 0.2f;
            if (addCoins) {
                t = 0.5f;
            }
            scCountDown = (Time.time - textAddTime) + t;
            incAlpha = 0.1f;
            
        } else {
            // A fresh message lives one second and fades by 0.04 alpha per step. Its colour is
            // chosen by kind and its alpha is replaced by textAddAlpha, and its anchors go back to
            // their start positions.
            textAdding = true;
            textAddTime = Time.time;
            scCountDown = 1.0f;
            incAlpha = 0.04f;
            textAdd.gameObject.SetActive(true);
            textAdd.text = text;
            if (addCoins) {
                textAdd.color = coinsAddColor;
            } else {
                textAdd.color = scoreAddColor;
            }
            textAdd.color = new Color(textAdd.color.r, textAdd.color.g, textAdd.color.b, textAddAlpha);
            textAdd.topAnchor.absolute = textAddIniTop;
            textAdd.bottomAnchor.absolute = textAddIniBottom;
        }
    }
    /// <summary>
    /// Each call lifts the text by 4 units on both anchors, so its height stays the same. After
    /// scCountDown / 2.5 has passed, alpha drops by incAlpha per call and is clamped at zero. For
    /// the default 1.0 s countdown, fading starts at 0.4 s, and 25 calls at 0.04 take alpha from
    /// 1.0 to 0.
    /// </summary>
    private void WaitForTextAdd() {
        if (textAdding) {
            textAdd.topAnchor.absolute += 4;
            textAdd.bottomAnchor.absolute += 4;
            if (Time.time - textAddTime > scCountDown / 2.5f) {
                if (textAdd.color.a - incAlpha > 0.0f) {
                    textAdd.color = new Color(textAdd.color.r, textAdd.color.g, textAdd.color.b, textAdd.color.a - incAlpha);
                } else {
                    textAdd.color = new Color(textAdd.color.r, textAdd.color.g, textAdd.color.b, 0.0f);
                }
            }
            // ResetTextAdd clears textAdding before its first yield, so later calls here do
            // nothing and only one reset coroutine starts per message.
            if (Time.time - textAddTime > scCountDown) {
                StartCoroutine(ResetTextAdd());
            }
        }
    }
    /// <summary>
    /// Clears the message state at once and waits one frame before deactivating the label. If a
    /// text was queued, it waits another frame and shows that text through TextAdd as a fresh
    /// message.
    /// </summary>
    private IEnumerator ResetTextAdd() {
        textAdd.text = string.Empty;
        textAddTime = 0.0f;
        scCountDown = 0.0f;
        textAdding = false;
        textAdd.topAnchor.absolute = textAddIniTop;
        textAdd.bottomAnchor.absolute = textAddIniBottom;
        if (Time.timeScale == 0.0f) {
            yield return new WaitForFixedUpdate();
        } else {
            yield return 0;
        }
        textAdd.gameObject.SetActive(false);
        if (nextTextAdd != string.Empty) {
            if (Time.timeScale == 0.0f) {
                yield return new WaitForFixedUpdate();
            } else {
                yield return 0;
            }
            // The queue is cleared before TextAdd, so a text that TextAdd queues again is kept.
            string text = nextTextAdd;
            bool addCoins = nextTextAddCoins;
            nextTextAdd = string.Empty;
            nextTextAddCoins = false;
            TextAdd(text, addCoins);
        }
    }
	
	//SCORE X2 Y SCORE FULL MULTIPLY
	//Muestra el elemento de score X2
    public void StartScoreX2() {
        // The label is only activated here when no mission reward multiplier above 1 and no full
        // multiply is active. In those other cases EndScoreX2 keeps it visible, so here only its
        // text changes.
        if (Missions.instance.GetScoreMultiplyReward() <= 1) {
            if (GameController.Instance.GetPlayerController() == null || !GameController.Instance.GetPlayerController().IsFullMultiplyActive()) {
                x2score.gameObject.SetActive(true);
            }
        }
        // The shown factor is the mission reward times 2, times fullMultiplyValue when full
        // multiply is active. Example: reward 3 with fullMultiplyValue 2 shows X12, and reward 1
        // without full multiply shows X2. x2ColorTime starts the blink timer that UpdateScoreX2
        // reads.
        int multiplyValue = Missions.instance.GetScoreMultiplyReward() * 2;
        if (GameController.Instance.GetPlayerController() != null && GameController.Instance.GetPlayerController().IsFullMultiplyActive()) {
            multiplyValue *= GameController.Instance.fullMultiplyValue;
        }
        x2score.text = "X" + multiplyValue;
        x2score.color = Color.white;
        x2ColorTime = Time.time;
    }
	//Pone en marcha su efecto intermitente
    public void UpdateScoreX2() {
        // Flips the label between white and yellow at most once every 0.2 s while the player's
        // multiply is active. It expects GetPlayerController to return a player.
        if (GameController.Instance.GetPlayerController().IsMultiplyActive() && (Time.time - x2ColorTime > 0.2f)) {
            if (x2score.color == Color.white) {
                x2score.color = Color.yellow;
            } else {
                x2score.color = Color.white;
            }
            x2ColorTime = Time.time;
        }
    }
	//Finaliza el efecto del X2
    public void EndScoreX2() {
        // If no other multiplier remains, the label is hidden; otherwise the x2 is dropped and the
        // rest is shown. Example: reward 3 without full multiply shows X3, and the same reward
        // with fullMultiplyValue 2 shows X6.
        if (Missions.instance.GetScoreMultiplyReward() <= 1 && (GameController.Instance.GetPlayerController() == null || !GameController.Instance.GetPlayerController().IsFullMultiplyActive())) {
            x2score.gameObject.SetActive(false);
        } else {
            int multiplyValue = Missions.instance.GetScoreMultiplyReward() * 1;
            if (GameController.Instance.GetPlayerController() != null && GameController.Instance.GetPlayerController().IsFullMultiplyActive()) {
                multiplyValue *= GameController.Instance.fullMultiplyValue;
            }
            x2score.text = "X" + multiplyValue;
            x2score.color = Color.white;
        }
    }
	
	//TEXTO GO!
	//Muestra el mensaje "GO!" al iniciar la partida
    public void EnableGo() {
        // DisableGo hides the animation again two seconds after it appears.
        SoundManager.Instance.Play("Go");
        goAnim.SetActive(true);
        StartCoroutine(DisableGo());
    }
	//Lo esconde
    public IEnumerator DisableGo() {
        // The extra fixed-update waits before and after the two-second wait are taken only while
        // Time.timeScale is zero.
        if (Time.timeScale == 0.0f) {
            yield return new WaitForFixedUpdate();
        }
        yield return new WaitForSeconds(2.0f);
        if (Time.timeScale == 0.0f) {
            yield return new WaitForFixedUpdate();
        }
        goAnim.SetActive(false);
    }
	
	//BOTÓN DE CONSUMIBLES + PANEL DE CONSUMIBLES
	//Muestra el botón para abrir el panel de consumibles
    public void ShowConsumiblesBtt() {
		//Sólo si no está haciendo el tutorial, que en el tutorial no hace falta
        if (!GameController.Instance.IsDoingTutorial()) {
            showConsumibles.SetActive(true);
            // raceTime at this moment is the reference that UpdateConsumiblesBtt uses to hide the
            // button after showConsumiblesDuration.
            showConsumiblesTime = GameController.Instance.raceTime;
        }
    }
	//Nos dice si se está mostrando el botón
    public bool IsShowingConsumiblesBtt() {
        return showConsumibles.activeInHierarchy;
    }
	//Controla que el botón se esconda un tiempo después de que haya aparecido
    private void UpdateConsumiblesBtt() {
        if (IsShowingConsumiblesBtt()) {
            // While the game is paused the button is disabled and greyed out, and each call after
            // the pause ends restores it.
            if (GameAttribute.gameAttribute.pause) {
                showConsumiblesBtt.enabled = false;
                showConsumiblesBtt.defaultColor = Color.gray;
                showConsumiblesLabel.color = Color.gray;
            } else {
                showConsumiblesBtt.enabled = true;
                showConsumiblesBtt.defaultColor = Color.white;
                showConsumiblesLabel.color = Color.white;
            }

            // Hides the button once showConsumiblesDuration of race time has passed since it
            // appeared, or as soon as the game is playing with life at zero or below. Example:
            // shown at raceTime 12 with a duration of 5, it hides on the first call after raceTime
            // 17.
            if (GameController.Instance.raceTime > showConsumiblesTime + showConsumiblesDuration) {
                HideConsumiblesBtt();
            } else if (GameController.Instance.IsPlaying() && GameAttribute.gameAttribute.life <= 0) {
                HideConsumiblesBtt();
            }
        }
    }
	//Lo esconde
    private void HideConsumiblesBtt() {
        showConsumibles.SetActive(false);
    }
	//Abre el panel de consumibles
    public void OpenPanelConsumibles() {
        // The pause button is disabled and the slots are refreshed before the panel becomes
        // visible, and the game is paused last. ClosePanelConsumibles undoes the panel and
        // pause-button steps and resumes, but it does not bring back the consumables button.
        DisablePauseBtt();
        HideConsumiblesBtt();
        UpdatePanelConsumibles();
        panelConsumibles.SetActive(true);
        GameAttribute.gameAttribute.Pause();
    }
	//Lo cierra
    public void ClosePanelConsumibles() {
        panelConsumibles.SetActive(false);
        EnablePauseBtt();
        GameAttribute.gameAttribute.Resume();
    }
	//Nos dice si está abierto o no
    public bool IsPanelConsumibles() {
        return panelConsumibles.activeInHierarchy;
    }
	
	//Actualizamos todos los consumibles del panel
    private void UpdatePanelConsumibles() {
        // Each slot refresh also rewrites the total coin label from GameData.LoadCoin.
        UpdatePanelConsumiblesImpulse();
        UpdatePanelConsumiblesShield();
        UpdatePanelConsumiblesFullMultiply();
    }
	//Nos dice si ya están todos en uso
    private bool allConsumiblesUsed() {
        // True only when impulse, shield and full multiply are all in use at the same time.
        return ShopCharacter.instance.IsUsingImpulse() && ShopCharacter.instance.IsUsingShield() && ShopCharacter.instance.IsUsingFullMultiply();
    }
	//Actualiza el consumible de IMPULSE en el panel
    private void UpdatePanelConsumiblesImpulse() {
		//Si lo estás usando, muestro que está en uso
        if (ShopCharacter.instance.IsUsingImpulse()) {
            // Each slot has three states, tested in order. In use: slot button disabled, used
            // colour, rotation effects on, no count. Owned: use sprite, count shown, use label on.
            // None owned: buy sprite, price from ShopCharacter, use label off. Index 0 of
            // consumibleBackgrounds and consumibleUseLabel is the impulse slot, 1 the shield and 2
            // full multiply. In the in-use state the use label is left as it was.
            consumibleBackgrounds[0].color = consumibleUsedColor;
            foreach (GUIRotation rotation in consumibleUsedEffect1) {
                rotation.enabled = true;
            }
            consumible1.normalSprite = useSpriteName;
            consumible1.isEnabled = false;
            consumibleIconAvailable1.enabled = false;
            consumibleIconBuy1.enabled = false;
            consumibleIconBuyText1.enabled = false;
            consumibleNumber1.text = string.Empty;
            consumibleCircle1.enabled = false;
		//Si no lo estás usando pero tienes, muestro que lo tienes y que lo puedes usar
        } else if (ShopCharacter.instance.GetImpulsesOwned() > 0) {
            consumibleBackgrounds[0].color = consumibleNormalColor;
            foreach (GUIRotation rotation in consumibleUsedEffect1) {
                rotation.enabled = false;
            }
            consumible1.normalSprite = useSpriteName;
            consumible1.isEnabled = true;
            consumibleUseLabel[0].SetActive(true);
            consumibleIconAvailable1.enabled = true;
            consumibleIconBuy1.enabled = false;
            consumibleIconBuyText1.enabled = false;
            consumibleNumber1.text = string.Empty + ShopCharacter.instance.GetImpulsesOwned();
            consumibleCircle1.enabled = true;
		//Si no lo estás usando y no tienes, muestro que no lo tienes y que lo puedes comprar
        } else {
            consumibleBackgrounds[0].color = consumibleNormalColor;
            foreach (GUIRotation rotation in consumibleUsedEffect1) {
                rotation.enabled = false;
            }
            consumible1.normalSprite = buySpriteName;
            consumible1.isEnabled = true;
            consumibleUseLabel[0].SetActive(false);
            consumibleIconAvailable1.enabled = false;
            consumibleIconBuy1.enabled = true;
            consumibleIconBuyText1.enabled = true;
            consumibleIconBuyText1.text = string.Empty + ShopCharacter.instance.impulse.price;
            consumibleNumber1.text = string.Empty;
            consumibleCircle1.enabled = false;
        }
        // Coins are read again on every refresh, so the label shows whatever GameData holds after
        // a use or a purchase.
        consTotalCoins.text = string.Empty + GameData.LoadCoin();
    }
	//Actualiza el consumible de SHIELD en el panel
    private void UpdatePanelConsumiblesShield() {
		//El resto del código tiene un comportamiento y implementación similar a como lo hemos visto en el impulso
        if (ShopCharacter.instance.IsUsingShield()) {
            // Has the same three states as the impulse slot, using the index 1 entries and the
            // shield count and price.
            foreach (GUIRotation rotation in consumibleUsedEffect2) {
                rotation.enabled = true;
            }
            consumibleBackgrounds[1].color = consumibleUsedColor;
            consumible2.normalSprite = useSpriteName;
            consumible2.isEnabled = false;
            consumibleIconAvailable2.enabled = false;
            consumibleIconBuy2.enabled = false;
            consumibleIconBuyText2.enabled = false;
            consumibleNumber2.text = string.Empty;
            consumibleCircle2.enabled = false;
        } else if (ShopCharacter.instance.GetShieldsOwned() > 0) {
            foreach (GUIRotation rotation in consumibleUsedEffect2) {
                rotation.enabled = false;
            }
            consumibleBackgrounds[1].color = consumibleNormalColor;
            consumible2.normalSprite = useSpriteName;
            consumible2.isEnabled = true;
            consumibleUseLabel[1].SetActive(true);
            consumibleIconAvailable2.enabled = true;
            consumibleIconBuy2.enabled = false;
            consumibleIconBuyText2.enabled = false;
            consumibleNumber2.text = string.Empty + ShopCharacter.instance.GetShieldsOwned();
            consumibleCircle2.enabled = true;
        } else {
            foreach (GUIRotation rotation in consumibleUsedEffect2) {
                rotation.enabled = false;
            }
            consumibleBackgrounds[1].color = consumibleNormalColor;
            consumible2.normalSprite = buySpriteName;
            consumible2.isEnabled = true;
            consumibleUseLabel[1].SetActive(false);
            consumibleIconAvailable2.enabled = false;
            consumibleIconBuy2.enabled = true;
            consumibleIconBuyText2.enabled = true;
            consumibleIconBuyText2.text = string.Empty + ShopCharacter.instance.shield.price;
            consumibleNumber2.text = string.Empty;
            consumibleCircle2.enabled = false;
        }
        consTotalCoins.text = string.Empty + GameData.LoadCoin();
    }
	//Actualiza el consumible de FULL MULTIPLY en el panel
    private void UpdatePanelConsumiblesFullMultiply() {
		//El resto del código tiene un comportamiento y implementación similar a como lo hemos visto en el impulso
        if (ShopCharacter.instance.IsUsingFullMultiply()) {
            // Has the same three states as the impulse slot, using the index 2 entries and the
            // full multiply count and price.
            consumibleBackgrounds[2].color = consumibleUsedColor;
            consumible3.normalSprite = useSpriteName;
            consumible3.isEnabled = false;
            foreach (GUIRotation rotation in consumibleUsedEffect3) {
                rotation.enabled = true;
            }
            consumibleIconAvailable3.enabled = false;
            consumibleIconBuy3.enabled = false;
            consumibleIconBuyText3.enabled = false;
            consumibleNumber3.text = string.Empty;
            consumibleCircle3.enabled = false;
        } else if (ShopCharacter.instance.GetFullMultiplysOwned() > 0) {
            consumibleBackgrounds[2].color = consumibleNormalColor;
            consumible3.normalSprite = useSpriteName;
            consumible3.isEnabled = true;
            foreach (GUIRotation rotation in consumibleUsedEffect3) {
                rotation.enabled = false;
            }
            consumibleUseLabel[2].SetActive(true);
            consumibleIconAvailable3.enabled = true;
            consumibleIconBuy3.enabled = false;
            consumibleIconBuyText3.enabled = false;
            consumibleNumber3.text = string.Empty + ShopCharacter.instance.GetFullMultiplysOwned();
            consumibleCircle3.enabled = true;
        } else {
            consumibleBackgrounds[2].color = consumibleNormalColor;
            foreach (GUIRotation rotation in consumibleUsedEffect3) {
                rotation.enabled = false;
            }
            consumible3.normalSprite = buySpriteName;
            consumible3.isEnabled = true;
            consumibleUseLabel[2].SetActive(false);
            consumibleIconAvailable3.enabled = false;
            consumibleIconBuy3.enabled = true;
            consumibleIconBuyText3.enabled = true;
            consumibleIconBuyText3.text = string.Empty + ShopCharacter.instance.fullMultiply.price;
            consumibleNumber3.text = string.Empty;
            consumibleCircle3.enabled = false;
        }
        consTotalCoins.text = string.Empty + GameData.LoadCoin();
    }
	//Función que ejecuta el botón de IMPULSE
    public void UseImpulse() {
        // A click while the impulse is in use is ignored. With stock, the use coroutine is started
        // on the ShopCharacter instance, so it runs on that object rather than on this one;
        // without stock, the click becomes a purchase. StartCoroutine runs the coroutine up to its
        // first yield before returning, so the slot redraw that follows sees that first step.
        if (ShopCharacter.instance.IsUsingImpulse()) {
            return;
        }
        if (ShopCharacter.instance.GetImpulsesOwned() > 0) {
            ShopCharacter.instance.StartCoroutine(ShopCharacter.instance.UseImpulse());
            SoundManager.Instance.Play("UseItem");
            UpdatePanelConsumiblesImpulse();
        } else {
            ShopCharacter.instance.BuyImpulse();
            UpdatePanelConsumiblesImpulse();
        }
    }
	//Función que ejecuta el botón de SHIELD
    public void UseShield() {
        // Also ignored while the player already has a shield active. Unlike the other two buttons,
        // with no shields owned it buys one only while the consumables panel is open, so the same
        // call from elsewhere does nothing.
        if (ShopCharacter.instance.IsUsingShield() || GameController.Instance.GetPlayerController().IsShieldActive()) {
            return;
        }
        if (ShopCharacter.instance.GetShieldsOwned() > 0) {
            ShopCharacter.instance.StartCoroutine(ShopCharacter.instance.UseShield());
            SoundManager.Instance.Play("UseItem");
            UpdatePanelConsumiblesShield();
        } else if (IsPanelConsumibles()) {
            ShopCharacter.instance.BuyShield();
            UpdatePanelConsumiblesShield();
        }
    }
	//Función que ejecuta el botón de FULL MULTIPLY
    public void UseFullMultiply() {
        // Follows the same flow as UseImpulse for full multiply: ignored while in use, used when
        // owned, bought otherwise.
        if (ShopCharacter.instance.IsUsingFullMultiply()) {
            return;
        }
        if (ShopCharacter.instance.GetFullMultiplysOwned() > 0) {
            ShopCharacter.instance.StartCoroutine(ShopCharacter.instance.UseFullMultiply());
            SoundManager.Instance.Play("UseItem");
            UpdatePanelConsumiblesFullMultiply();
        } else {
            ShopCharacter.instance.BuyFullMultiply();
            UpdatePanelConsumiblesFullMultiply();
        }
    }
	
	//PAUSE & RESUME
	//Función que ejecuta el botón de Pause
    public void Pause() {
        // Pausing during a resume countdown cancels it, so WaitForResume will not resume the game
        // behind the pause panel.
        if (resuming) {
            ResetResume();
        }
		//Antes de nada, actualizamos el progreso de nuestras misiones diarias, por si acaso
        UpdateDailyMission();
		//Todo lo demás, como está escondido, no lo mostramos
        HideAll();
        panelPause.SetActive(true);
        UpdateMissions();
        UpdateSoundBtt();
        // Each panel element's scale tween is restarted and its scale forced to zero, so the
        // elements start hidden and grow in again every time the pause panel opens.
        missionTitleTextGP.GetComponent<TweenScale>().ResetToBeginning();
        missionTitleTextGP.GetComponent<TweenScale>().PlayForward();
        missionTitleTextGP.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
        missionTitleText2GP.GetComponent<TweenScale>().ResetToBeginning();
        missionTitleText2GP.GetComponent<TweenScale>().PlayForward();
        missionTitleText2GP.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
        foreach (TweenScale ts in progressBarMissionsGP.GetComponentsInChildren<TweenScale>()) {
            ts.ResetToBeginning();
            ts.PlayForward();
            ts.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
        }
        foreach (UISprite bk in backMissionGP) {
            bk.GetComponent<TweenScale>().ResetToBeginning();
            bk.GetComponent<TweenScale>().PlayForward();
            bk.GetComponent<TweenScale>().transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
        }
        titleDM2Text.GetComponent<TweenScale>().ResetToBeginning();
        titleDM2Text.GetComponent<TweenScale>().PlayForward();
        titleDM2Text.GetComponent<TweenScale>().transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
        symbolDM2Label1.parent.GetComponent<TweenScale>().ResetToBeginning();
        symbolDM2Label1.parent.GetComponent<TweenScale>().PlayForward();
        symbolDM2Label1.parent.GetComponent<TweenScale>().transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
        symbolDM2Label2.parent.GetComponent<TweenScale>().ResetToBeginning();
        symbolDM2Label2.parent.GetComponent<TweenScale>().PlayForward();
        symbolDM2Label2.parent.GetComponent<TweenScale>().transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
        symbolDM2Label3.parent.GetComponent<TweenScale>().ResetToBeginning();
        symbolDM2Label3.parent.GetComponent<TweenScale>().PlayForward();
        symbolDM2Label3.parent.GetComponent<TweenScale>().transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
        symbolDM2Label4.parent.GetComponent<TweenScale>().ResetToBeginning();
        symbolDM2Label4.parent.GetComponent<TweenScale>().PlayForward();
        symbolDM2Label4.parent.GetComponent<TweenScale>().transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
        timeDM2.GetComponent<TweenScale>().ResetToBeginning();
        timeDM2.GetComponent<TweenScale>().PlayForward();
        timeDM2.GetComponent<TweenScale>().transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
		
		//Activamos las recompensas diarias, que antes estaban escondidas y que el jugador puede
		//ver mientras está haciendo pausa
        StartCoroutine(EnableDM2Rewards());
		
		//Colocamos las recompensas de monedas y llaves en su contador de pausa
        Set3D(rewardDMpause.worldCenter, reward3D);
        // Both 3D reward objects are placed at the pause reward widget's world centre.
        // EnableDM2Rewards, started just above, has already deactivated them and cleared the
        // amount text before its half-second wait.
        Set3D(rewardDMpause.worldCenter, reward23D);
		
		//Hacemos la pausa y registramos su uso en GoogleAnalytics
        GameAttribute.gameAttribute.Pause();
        // The game is paused only after the panel is set up, and the screen view is then logged to
        // Google Analytics.
        AlleTro.Bridge.logScreenGoogleAnalytics("Pause");
    }
	//Función que ejecuta después el botón de Resume del panel de Pause
    public void Resume(float count) {
        OpenPanelPlay();
        // resuming marks a countdown in progress for Pause, IsResuming and WaitForResume.
        resuming = true;
        resumeTime = Time.time;
        countDown = count;
		//La cuenta atrás se muestra ya; el juego se reanuda en WaitForResume pasados countDown + 0.8seg
        EnableCountDown();
    }
    public bool IsPanelPause() {
        return panelPause.activeInHierarchy;
    }
    public bool IsResuming() {
        return resuming;
    }
    private void WaitForResume() {
        // Example: Resume(3) at time 20 resumes the game on the first call at or after 23.8.
        // ResetResume then also aborts the countdown animation and sound, even if the four seconds
        // of DisableCountDown have not yet run out.
        if (resuming && Time.time - resumeTime >= countDown + 0.8f) {
            GameAttribute.gameAttribute.Resume();
            ResetResume();
        }
    }
	//Resetea el estado de la reanudación y corta la cuenta atrás
    private void ResetResume() {
        // Runs both after a normal resume and when Pause interrupts one.
        resumeTime = 0.0f;
        countDown = 0.0f;
        resuming = false;
        AbortCountDown();
    }
    
	//DAILY MISSION - Añade las recompensas tipo monedas y llaves en el panel de Pause
	public IEnumerator EnableDM2Rewards() {
        // Both rewards are hidden and the amount text cleared at once. The coroutine then waits
        // until half a second of Time.time has passed before UpdateDailyMissionRewardPause shows
        // the active rewards.
        reward3D.SetActive(false);
        reward23D.SetActive(false);
        amountDMpause.text = string.Empty;
        float t = Time.time;
		//Esperamos medio segundo antes de hacerlas aparecer
        while (Time.time - t < 0.5f) {
            if (Time.timeScale == 0.0f) {
                yield return new WaitForFixedUpdate();
            } else {
                yield return 0;
            }
        }
		
		//Actualizamos las recompensas que hay activas
        UpdateDailyMissionRewardPause();
    }
	
	//CUENTA ATRÁS 3,2,1,GO!
	//Activa la cuenta atrás de 3,2,1 + GO!
    public void EnableCountDown() {
        // Starting again while a countdown is showing first aborts it. The sound and animation
        // then replay from the start, and the earlier hide timer cannot cut the new countdown
        // short.
        if (IsCountDownEnabled()) {
            AbortCountDown();
        }
        SoundManager.Instance.Play("CountDown");
        countDownAnim.SetActive(true);
        // Started by name because AbortCountDown stops it with StopCoroutine(string), which only
        // stops coroutines that were started by name.
        StartCoroutine("DisableCountDown");
    }
	//Desactiva la cuenta atrás de 3,2,1 + GO!
    public IEnumerator DisableCountDown() {
        if (Time.timeScale == 0.0f) {
            yield return new WaitForFixedUpdate();
        }
        // Hides the countdown four seconds after it starts, with a fixed-update wait before and
        // after when Time.timeScale is zero.
        yield return new WaitForSeconds(4.0f);
        if (Time.timeScale == 0.0f) {
            yield return new WaitForFixedUpdate();
        }
        countDownAnim.SetActive(false);
    }
	//La chafa por en medio, por si acaso, para resetearla
    public void AbortCountDown() {
        // Stops the sound, the pending hide and the animation together, so no part of an earlier
        // countdown outlives the abort.
        SoundManager.Instance.Stop("CountDown");
        StopCoroutine("DisableCountDown");
        countDownAnim.SetActive(false);
    }
	//Nos dice si está activada
    public bool IsCountDownEnabled() {
        // The countdown counts as enabled while its animation object is active in the hierarchy.
        return countDownAnim.activeInHierarchy;
    }
}
