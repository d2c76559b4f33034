using System;
using UnityEngine;

public partial class JObjectManager
{
	public void ReuseOrCreateObject(bool intelligent, ObjectList spareList, ObjectList list, ObjType objectType, int frameSetIndex, int x, int y, int xSpeed, int ySpeed, Turn turn = null, int id = 0, int groupId = 0, int flags = 0, int parm1 = 0, int parm2 = 0, int parm3 = 0, int parm4 = 0, int parm5 = 0)
	{
		if (spareList.Count > 0)
		{
			PopSpareObject(spareList, list, objectType, frameSetIndex, x, y, xSpeed, ySpeed, turn, id, groupId, flags, parm1, parm2, parm3, parm4, parm5);
		}
		else
		{
			CreateObject(intelligent, list, objectType, frameSetIndex, x, y, xSpeed, ySpeed, turn, id, groupId, flags, parm1, parm2, parm3, parm4, parm5, false);
		}
	}

	private void PopSpareObject(ObjectList spareList, ObjectList list, ObjType objectType, int frameSetIndex, int x, int y, int xSpeed, int ySpeed, Turn turn = null, int id = 0, int groupId = 0, int flags = 0, int parm1 = 0, int parm2 = 0, int parm3 = 0, int parm4 = 0, int parm5 = 0)
	{
		JObject spareObject = spareList.LastObject();
		spareList.RemoveAt(spareList.Count - 1);
		spareObject.Init(objectType, frameSetIndex, x, y, xSpeed, ySpeed, null, id, groupId, flags, parm1, parm2, parm3, parm4, parm5);
		list.Add(spareObject);
	}

	private void PushSpareObject(ObjectList spareList, ObjectList list, int index)
	{
		JObject jObject = list.ObjectAt(index);
		jObject.CheckSetGameObjectActive(false, false);
		jObject.DetachTrailObjectAndAutodestruct();
		m_pSoundMgr.StopSound(jObject);
		list.RemoveAt(index);
		jObject.ClearFlag(32);
		spareList.Add(jObject);
	}

	private void PushSpareObject(ObjectList list, int index)
	{
		if (IsBulletObject(list.ObjectAt(index).m_eObjectType) || IsRocketObject(list.ObjectAt(index).m_eObjectType))
		{
			PushSpareObject(m_pSpareProjectileObjectList, list, index);
		}
		else if (list.ObjectAt(index).m_eObjectType == ObjType.EXPLODING_ROCKET_OBJECT)
		{
			PushSpareObject(m_pSpareExplodingRocketObjectList, list, index);
		}
		else if (list.ObjectAt(index).m_eObjectType == ObjType.GOAL_INDICATOR_OBJECT)
		{
			PushSpareObject(m_pSpareIndicatorObjectList, list, index);
		}
	}

	private void SetObjectPathRect(JObject obj, AARect pathRect, int upInset = 0, int downInset = 0, int leftRightInset = 0)
	{
		pathRect.RectSet(obj.m_sBRect);
		switch (obj.m_nFrameSetIndex % 4)
		{
		case 0:
			pathRect.dy = pathRect.y + upInset;
			pathRect.y = 0;
			break;
		case 1:
			pathRect.y = pathRect.y + pathRect.dy - downInset;
			pathRect.dy = m_cView.m_sWorldBRectWC.dy - pathRect.y;
			break;
		case 2:
			pathRect.dx = pathRect.x + leftRightInset;
			pathRect.x = 0;
			break;
		case 3:
			pathRect.x = pathRect.x + pathRect.dx - leftRightInset;
			pathRect.dx = m_cView.m_sWorldBRectWC.dx - pathRect.x;
			break;
		}
	}

	private void CheckFanPathsForObstacles()
	{
		if (m_pFanObjectList.Count <= 0)
		{
			return;
		}
		JObject[] pCOList = new JObject[30];
		for (int i = 0; i < m_pFanObjectList.Count; i++)
		{
			JObject jObject = m_pFanObjectList.ObjectAt(i);
			FanInfo fanInfo = (FanInfo)jObject.m_pCI;
			int[] array = new int[2];
			jObject.ClearFlag(INVISIBLE_PU_OBSTACLE_OBJECT_CM);
			SetObjectPathRect(jObject, fanInfo.m_sPathRect);
			GetFanDir(jObject, array);
			int num = Collide(null, fanInfo.m_sPathRect, null, array[0], array[1], pCOList, null, 0, 30, 33687552);
			for (int j = 0; j < num; j++)
			{
				if (pCOList[j].m_eObjectType == ObjType.STAGNANT_GOAL_OBJECT)
					jObject.SetFlag(INVISIBLE_PU_OBSTACLE_OBJECT_CM);
				else if (pCOList[j].m_eObjectType != ObjType.BALL_OBJECT && pCOList[j].m_eObjectType != ObjType.BOMB_OBJECT && fanInfo.m_sPathRect.RectIntersect(pCOList[j].m_sBRect))
				{
					switch (jObject.m_nFrameSetIndex % 4)
					{
					case 0:
						{
							fanInfo.m_sPathRect.y = pCOList[j].m_sBRect.y + pCOList[j].m_sBRect.dy;
							int num2 = fanInfo.m_sPathRect.y % 32;
							if (num2 != 0)
							{
								fanInfo.m_sPathRect.y += 32 - num2;
							}
							if (!LocIsGridAligned(pCOList[j].m_sBRect.x))
							{
								fanInfo.m_sPathRect.y -= 32;
							}
							fanInfo.m_sPathRect.dy = jObject.m_sBRect.y - fanInfo.m_sPathRect.y;
							break;
						}
					case 1:
						{
							fanInfo.m_sPathRect.dy = pCOList[j].m_sBRect.y - fanInfo.m_sPathRect.y;
							int num2 = fanInfo.m_sPathRect.dy % 32;
							if (num2 != 0)
							{
								fanInfo.m_sPathRect.dy -= num2;
							}
							if (!LocIsGridAligned(pCOList[j].m_sBRect.x))
							{
								fanInfo.m_sPathRect.dy += 32;
							}
							break;
						}
					case 2:
						{
							fanInfo.m_sPathRect.x = pCOList[j].m_sBRect.x + pCOList[j].m_sBRect.dx;
							int num2 = fanInfo.m_sPathRect.x % 32;
							if (num2 != 0)
							{
								fanInfo.m_sPathRect.x += 32 - num2;
							}
							if (!LocIsGridAligned(pCOList[j].m_sBRect.y))
							{
								fanInfo.m_sPathRect.x -= 32;
							}
							fanInfo.m_sPathRect.dx = jObject.m_sBRect.x - fanInfo.m_sPathRect.x;
							break;
						}
					case 3:
						{
							fanInfo.m_sPathRect.dx = pCOList[j].m_sBRect.x - fanInfo.m_sPathRect.x;
							int num2 = fanInfo.m_sPathRect.dx % 32;
							if (num2 != 0)
							{
								fanInfo.m_sPathRect.dx -= num2;
							}
							if (!LocIsGridAligned(pCOList[j].m_sBRect.y))
							{
								fanInfo.m_sPathRect.dx += 32;
							}
							break;
						}
					}
					if (pCOList[j].m_eObjectType == ObjType.WEDGE_OBJECT && !WedgeStopsObject(pCOList[j], array[0], array[1], !jObject.IsFlagSet(BELOW_GROUND_TUNNEL_OBJECT_CM)))
					{
						fanInfo.m_sPathRect.RectSetRectToInclude(pCOList[j].m_sBRect, fanInfo.m_sPathRect);
						jObject.SetFlag(INVISIBLE_PU_OBSTACLE_OBJECT_CM);
					}
				}
			}
			SetFanParticleSystem(i);
		}
	}

	private void CreateAboveGroundSpecialObjectCR(ObjType objectType, int frameSetIndex, int col, int row, int xSpeed, int ySpeed)
	{
		CreateAboveGroundSpecialObjectXY(objectType, frameSetIndex, col * 32, row * 32, xSpeed, ySpeed);
	}

	private void CreateAboveGroundSpecialObjectXY(ObjType objectType, int frameSetIndex, int x, int y, int xSpeed, int ySpeed)
	{
		CreateObject(false, m_pAboveGroundSpecialObjectList, objectType, frameSetIndex, x, y, xSpeed, ySpeed, null, 0, 0, 0, 0, 0, 0, 0, 0, false);
	}

	private void SetIndicatorBRectLocation(AARect objectRect, AARect indicatorRect)
	{
		indicatorRect.RectAlignRect1InRect2(objectRect, 1, 1);
		indicatorRect.RectEnsureRect1IsInRect2(m_cView.m_sWindowBRectWC);
	}

	private void CheckCreateIndicatorObject(JObject obj)
	{
		AARect aARect = new AARect();
		aARect.dx = m_pGameImageMgr.GetObjectImageWidth(ObjType.GOAL_INDICATOR_OBJECT);
		aARect.dy = m_pGameImageMgr.GetObjectImageHeight(ObjType.GOAL_INDICATOR_OBJECT);
		SetIndicatorBRectLocation(obj.m_sBRect, aARect);
		int num = 0;
		while (num < m_pIndicatorObjectList.Count)
		{
			if (m_pIndicatorObjectList.ObjectAt(num).m_sBRect.RectsAreEqual(aARect))
			{
				break;
			}
			num++;
		}
		if (num == m_pIndicatorObjectList.Count)
		{
			ReuseOrCreateObject(false, m_pSpareIndicatorObjectList, m_pIndicatorObjectList, ObjType.GOAL_INDICATOR_OBJECT, 0, aARect.x, aARect.y, 0, 0);
			m_pIndicatorObjectList.LastObject().m_pCI = obj;
			m_pIndicatorObjectList.LastObject().SetFrameSetAuto();
			obj.SetFlag(8);
		}
	}

	public bool LocIsGridAligned(int loc)
	{
		return loc % Dfn.SQUARE_SIZE == 0;
	}

	public void GetNextTileLoc(JObject obj, int xDir, int yDir, int distance, out int xLoc, out int yLoc)
	{
		if (xDir != 0 && !LocIsGridAligned(obj.m_sBRect.y))
		{
			xLoc = obj.m_sBRect.x + xDir * distance;
			yLoc = obj.GetNextGridCrossingLocation(obj.m_sBRect.y, obj.m_pM1I.m_nYSpeed);
		}
		else if (yDir != 0 && !LocIsGridAligned(obj.m_sBRect.x))
		{
			xLoc = obj.GetNextGridCrossingLocation(obj.m_sBRect.x, obj.m_pM1I.m_nXSpeed);
			yLoc = obj.m_sBRect.y + yDir * distance;
		}
		else
		{
			xLoc = obj.m_sBRect.x + xDir * distance;
			yLoc = obj.m_sBRect.y + yDir * distance;
		}
	}

	public void CreatePlayerArrows()
	{
		if (m_nNumPlayerArrows == 0)
		{
			int[][] array = new int[4][]
			{
				new int[2] { 0, -1 },
				new int[2] { 0, 1 },
				new int[2] { -1, 0 },
				new int[2] { 1, 0 }
			};
			int time = m_pAuxTimer.Time();
			for (int i = 0; i < 4; i++)
			{
				if (PlayerDirIsValid(array[i][0], array[i][1]))
				{
					int xLoc;
					int yLoc;
					GetNextTileLoc(m_pPlayerObject, array[i][0], array[i][1], 32, out xLoc, out yLoc);
					if (array[i][1] < 0 && m_pPlayerObject.PlayerIsStanding())
					{
						yLoc -= 32;
					}
					CreateAboveGroundSpecialObjectXY(ObjType.ARROW_OBJECT, i, xLoc, yLoc, 0, 0);
					m_pAboveGroundSpecialObjectList.LastObject().StartBlink(time, -1, 250, true);
					m_nNumPlayerArrows++;
				}
			}
		}
	}

	public void CreatePlayerGhostObject()
	{
		if (m_pPlayerGhostObject == null)
		{
			CreateReplacementObject(m_pPlayerObject, ObjType.PLAYER_GHOST_OBJECT, 0, -80, true);
			m_pSoundMgr.PlaySound(27, 0, true, null, null);
			m_pPlayerGhostObject = m_pAboveGroundSpecialObjectList.LastObject();
		}
	}

	public void SetGraphicalObjects(AADrawText drawText, bool getNewBeatLevelMsgId = true, bool showPeekModeObject = false)
	{
		m_cGreatJobGObject.ReleaseObject(false);
		m_cGreatJobBgGObject.ReleaseObject(false);
		m_cPeekModeGObject.ReleaseObject(false);
		m_comboGObject.ReleaseObject(false);
		m_freeMoveGObject.ReleaseObject(false);
		if (getNewBeatLevelMsgId || m_beatLevelMsgId < 0)
			m_beatLevelMsgId = 88 + m_pRandom.GetInt(5);
		m_cGreatJobBgGObject.SetImageData(116, 4, 3, SPECIAL_OBJECT_CM, "Graphical Object Layer", 0, 0, 0, null);
		m_cGreatJobGObject.SetTextData(AGR.get().m_pTxtMgr.Txt(m_beatLevelMsgId), 0, -1, drawText, Dfn.LIGHT_HORZ_BOARD_NORMAL_TEXT_COLORS, 0, "Graphical Object Layer", 1, null, true, -1, -1);
		m_cPeekModeGObject.SetTextData(AGR.get().m_pTxtMgr.Txt(93), 0, -1, drawText, Dfn.PEEK_MODE_TEXT_COLORS, 0, "Graphical Object Layer", 1, null, true, -1, -1);
		m_comboGObject.SetTextData(GetComboText(1234567890), 0, -1, AGR.get().m_pFonts.Get("SMALLER_2"), Dfn.COMBO_TEXT_COLORS, 0, "Graphical Object Layer", 1, null, true, -1, -1);
		m_freeMoveGObject.SetTextData(GetFreeMoveText(1234567890), 0, -1, AGR.get().m_pFonts.Get("SMALLER_4"), Dfn.FREE_MOVE_TEXT_COLORS, 0, "Graphical Object Layer", 1, null, true, -1, -1);
		m_cGreatJobBgGObject.SetMargins(108, 108, 0, 0);
		m_cPeekModeGObject.SetBlink(m_pAuxTimer.Time(), -1, 250, false);
		m_comboGObject.SetPulse(true, m_pTimer.Time(), 0);
		m_freeMoveGObject.SetPulse(true, m_pTimer.Time(), 0);
		SetGraphicalObjectLocationsAndMotion(showPeekModeObject);
	}

	public void SetGraphicalObjectLocationsAndMotion(bool showPeekModeObject)
	{
		m_cGreatJobGObject.SetBRect(0, 0, m_cView.m_sUIWindowBRectSC, 1, 1, 0, 0);
		m_cGreatJobBgGObject.SetBRect(m_cGreatJobGObject.m_sBRect.dx, m_cGreatJobGObject.m_sBRect.dy, m_cGreatJobGObject.m_sBRect, 1, 1, 0, 0);
		m_cPeekModeGObject.SetBRect(0, 0, m_cView.m_sUIWindowBRectSC, 1, 2, 0, 0);
		m_comboGObject.SetBRect(0, 0, m_cView.m_sUIWindowBRectSC, 1, 0, 0, 8);
		m_freeMoveGObject.SetBRect(0, 0, m_cView.m_sUIWindowBRectSC, 1, 0, 0, 8 + m_comboGObject.m_sBRect.dy);
		m_cGreatJobGObject.SetMotion(0, 0, 272, m_pTimer.Time(), true, 18, 1000, m_cView.m_sUIWindowBRectSC, m_cGreatJobBgGObject.m_sBRect);
		m_cGreatJobBgGObject.SetMotion(0, 0, 272, m_pTimer.Time(), true, 18, 1000, m_cView.m_sUIWindowBRectSC, m_cGreatJobBgGObject.m_sBRect);
		m_cPeekModeGObject.SetMotion(0, 0, -272, m_pAuxTimer.Time(), true, 18, 500, m_cView.m_sUIWindowBRectSC, null);
		m_comboGObject.SetMotion(0, 0, 1, m_pTimer.Time(), true, 18, 250, m_cView.m_sUIWindowBRectSC, null);
		m_freeMoveGObject.SetMotion(0, 0, 1, m_pTimer.Time(), true, 18, 250, m_cView.m_sUIWindowBRectSC, null);
		if (!m_bGotLastCoin)
		{
			m_cGreatJobGObject.SetBRectLocation(m_cView.m_sUIWindowBRectSC, 1, 3, 0, 0);
			m_cGreatJobBgGObject.SetBRectLocation(m_cView.m_sUIWindowBRectSC, 1, 3, 0, 0);
		}
		if (!showPeekModeObject)
		{
			m_cPeekModeGObject.SetBRectLocation(m_cView.m_sUIWindowBRectSC, 1, 4, 0, 0);
		}
		if (m_combo < 1)
		{
			m_comboGObject.SetBRectLocation(m_cView.m_sUIWindowBRectSC, 1, 3, 0, 0);
		}
		if (m_freeMoves < 1)
		{
			m_freeMoveGObject.SetBRectLocation(m_cView.m_sUIWindowBRectSC, 1, 3, 0, 0);
		}
		UpdateGraphicalObjectTextAndMotion();
	}

	public void SetPeekModeObjectMotion(bool moveIn)
	{
		m_cPeekModeGObject.StopBlink();
		SetGraphicalObjectMotion(m_cPeekModeGObject, moveIn, m_pAuxTimer.Time());
	}

	public void SetGraphicalObjectMotion(JGraphicalObject obj, bool moveIn, int time)
	{
		if (moveIn != ((obj.m_pSMI.m_nFlags & 8) != 0))
		{
			obj.ReverseMotion(time, -1, 0);
		}
		if ((obj.m_pSMI.m_nFlags & 2) == 0 && (obj.m_sBRect.x != obj.m_pSMI.m_nEndXLoc || obj.m_sBRect.y != obj.m_pSMI.m_nEndYLoc))
		{
			obj.ResetMotion(time);
		}
	}

	public void DeleteGraphicalObjectInternals()
	{
		m_cGreatJobGObject.DeleteInternals();
		m_cGreatJobBgGObject.DeleteInternals();
		m_cPeekModeGObject.DeleteInternals();
		m_comboGObject.DeleteInternals();
		m_freeMoveGObject.DeleteInternals();
	}

	private void UpdateGraphicalObjectTextAndMotion(JGraphicalObject obj, bool moveIn, string newText, bool scale)
	{
		SetGraphicalObjectMotion(obj, moveIn, m_pTimer.Time());
		string text = (string)((TextInfo)obj.m_nData).m_pText;
		if (newText.CompareTo(text) != 0)
		{
			((TextInfo)obj.m_nData).m_pText = newText;
			obj.SetBRect(0, 0, m_cView.m_sUIWindowBRectSC, 1, 5, 0, 0);
			obj.m_pSMI.m_nStartXLoc = obj.m_sBRect.x;
			obj.m_pSMI.m_nEndXLoc = obj.m_sBRect.x;
		}
		if (scale)
		{
			float magnitude = 0.8f + 0.08f * (float)(m_combo - 1);
			if (magnitude > 1.2f)
				magnitude = 1.2f;
			obj.TriggerScale(m_pTimer.Time(), magnitude, 250);
		}
	}

	private void UpdateGraphicalObjectTextAndMotion()
	{
		UpdateGraphicalObjectTextAndMotion(m_comboGObject, m_combo >= 1, GetComboText(m_combo), true);
		UpdateGraphicalObjectTextAndMotion(m_freeMoveGObject, m_freeMoves >= 1, GetFreeMoveText(m_freeMoves), false);
	}

	private void SetGhostObjectLocationAndMotion(JGraphicalObject floaty, int x, int y, int xDir, int yDir, int travelDistance, int motionDuration)
	{
		floaty.TriggerScale(m_pTimer.Time(), 0.5f, 0);
		floaty.SetFlags(ALIGNER_OBJECT_CM);
		float num = 0.8f + 0.1f * (float)(m_combo - 1);
		if (num > 1.5f)
		{
			num = 1.5f;
		}
		floaty.TriggerScale(m_pTimer.Time(), num, 250);
		floaty.SetFadeOut(true, 0.5f, 1f);
		if (m_combo >= 6)
		{
			floaty.TriggerShake(m_pTimer.Time(), 333, 10f, -1f, false);
		}
		floaty.SetBRectLocation(x, y);
		floaty.SetMotion(0, xDir, yDir, m_pTimer.Time(), false, 18, motionDuration, floaty.m_sBRect, null);
		floaty.m_pSMI.m_nEndXLoc = x + xDir * travelDistance;
		floaty.m_pSMI.m_nEndYLoc = y + yDir * travelDistance;
		floaty.ResetMotion(m_pTimer.Time());
	}

	private string GetComboText(int combo)
	{
		return AGR.get().m_pTxtMgr.Txt(126) + " " + combo.ToString() + "x";
	}

	private string GetFreeMoveText(int freeMoves)
	{
		return AGR.get().m_pTxtMgr.Txt(138) + " +" + freeMoves.ToString();
	}

	public void PreallocateFloatyPool()
	{
		int num = 0;
		int num2 = 0;
		for (int i = 0; i < m_floaties.Count; i++)
		{
			m_floaties[i].ReleaseObject(true);
		}
		m_floaties.Clear();
		for (int j = 0; j < m_floatyPool.Count; j++)
		{
			m_floatyPool[j].ReleaseObject(true);
		}
		for (int k = 0; k < m_subFloatyPool.Count; k++)
		{
			m_subFloatyPool[k].ReleaseObject(true);
		}
		m_floatyPool.Clear();
		m_subFloatyPool.Clear();
		int num3 = Math.Max(10 - num, 0);
		for (int l = 0; l < num3; l++)
		{
			JGraphicalObject jGraphicalObject = ReuseOrCreateFloaty(1234567890, Dfn.COIN_FLOATY_TEXT_COLORS);
			jGraphicalObject.m_pSMI = new SimpleMotionInfo();
			m_floaties.Add(jGraphicalObject);
		}
		int num4 = Math.Max(10 - num2, 0);
		for (int m = 0; m < num4; m++)
		{
			JGraphicalObject jGraphicalObject2 = ReuseOrCreateSubFloaty(1234567890, Dfn.COIN_FLOATY_TEXT_COLORS);
			jGraphicalObject2.m_pSMI = new SimpleMotionInfo();
			m_floaties.Add(jGraphicalObject2);
		}
		int n = num + num2;
		while (n < m_floaties.Count)
		{
			m_floaties[n].ReleaseObject(false);
			m_floaties.RemoveAt(n);
		}
	}

	private JGraphicalObject ReuseOrCreateFloaty(int points, AATextColors colors)
	{
		return JGraphicalObject.ReuseOrCreateTextObject(points.ToString(), 0, -1, AGR.get().m_pFonts.Get("FLOATY_POINTS"), colors, 0, "AG Object Layer", 18, m_floatyPool, true, -1, -1);
	}

	private JGraphicalObject ReuseOrCreateSubFloaty(int combo, AATextColors colors)
	{
		return JGraphicalObject.ReuseOrCreateTextObject(GetComboText(combo), 0, -1, AGR.get().m_pFonts.Get("SMALLER_4"), colors, 0, "AG Object Layer", 18, m_subFloatyPool, true, -1, -1);
	}

	private void CreateFloatyObject(JObject oldObject, int points, AATextColors colors, int travelDistance = 300, int motionDuration = 2000)
	{
		JGraphicalObject jGraphicalObject = null;
		JGraphicalObject jGraphicalObject2 = null;
		int xDir = 0;
		int num = ((oldObject.m_sBRect.y < BELOW_GROUND_TUNNEL_OBJECT_CM) ? 1 : (-1));
		int screenWcircumference = m_cView.m_sWindowBRectWC.RectGetCX();
		int screenHcircumference = m_cView.m_sWindowBRectWC.RectGetCY();
		bool flag = oldObject.m_eObjectType == ObjType.STAGNANT_GOAL_OBJECT || oldObject.m_eObjectType == ObjType.MOVING_GOAL_OBJECT;
		m_combo++;
		if (m_combo % 5 == 0)
		{
			m_freeMoves++;
		}
		if (AGR.get().m_pGameData.IsNewMaxCombo(m_pScoreMgr.Group(), m_combo))
		{
			AGR.get().m_pGameData.ReplaceMaxCombo(m_pScoreMgr.Group(), m_combo);
		}
		if (flag)
		{
			points = GetCoinScore(m_combo);
		}
		else
		{
			points *= m_combo;
		}
		m_rollScore += points;
		m_pScoreMgr.AddToScore(points);
		jGraphicalObject = ReuseOrCreateFloaty(points, colors);
		jGraphicalObject.m_nDataParm1 = m_combo;
		jGraphicalObject.m_nDataParm2 = screenWcircumference;
		jGraphicalObject.m_nDataParm3 = screenHcircumference;
		int num2 = jGraphicalObject.m_sBRect.dx;
		int num3 = jGraphicalObject.m_sBRect.dy;
		if (m_combo >= 2)
		{
			jGraphicalObject2 = ReuseOrCreateSubFloaty(m_combo, colors);
			jGraphicalObject2.m_nDataParm1 = m_combo;
			jGraphicalObject2.m_nDataParm2 = screenWcircumference;
			jGraphicalObject2.m_nDataParm3 = screenHcircumference;
			num2 = Math.Max(num2, jGraphicalObject2.m_sBRect.dx);
			num3 += jGraphicalObject2.m_sBRect.dy + -16;
		}
		AARect drawRect = oldObject.GetDrawRect(null, -1);
		AARect aARect = new AARect(0, 0, num2, num3);
		AARect aARect2 = new AARect(0, 0, 1, 1);
		Vector3 v = new Vector3(drawRect.RectGetCX(), drawRect.RectGetCY());
		v = UnityUtils.ConvertGameCamCanvasToUICamCanvas(v);
		aARect2.RectSetLocation((int)v.x, (int)v.y);
		aARect.RectAlignRect1InRect2(aARect2, 1, 1);
		aARect.RectEnsureRect1IsInRect2(m_cView.m_sUIWindowBRectSC);
		int zindex = 0;
		for (int i = 0; i < m_floaties.Count; i++)
		{
			float num4 = (float)(m_pTimer.Time() - m_floaties[i].m_pSMI.m_nLastXMoveTime) / (float)m_floaties[i].m_pSMI.m_duration;
			if (num4 < m_floaties[i].m_beginFadeAge)
			{
				m_floaties[i].m_beginFadeAge = num4;
				m_floaties[i].m_endFadeAge = num4 + 0.3f;
			}
			if (m_floaties[i].m_dfControl.zindex > zindex)
			{
				zindex = m_floaties[i].m_dfControl.zindex;
			}
		}
		SetGhostObjectLocationAndMotion(jGraphicalObject, aARect.x + (num2 - jGraphicalObject.m_sBRect.dx) / 2, aARect.y, xDir, num, travelDistance, motionDuration);
		if (m_floaties.Count > 0 && jGraphicalObject.m_dfControl.zindex <= zindex)
		{
			jGraphicalObject.m_dfControl.zindex = zindex + 1;
		}
		m_floaties.Add(jGraphicalObject);
		if (jGraphicalObject2 != null)
		{
			SetGhostObjectLocationAndMotion(jGraphicalObject2, aARect.x + (num2 - jGraphicalObject2.m_sBRect.dx) / 2, aARect.y + jGraphicalObject.m_sBRect.dy + -16, xDir, num, travelDistance, motionDuration);
			if (m_floaties.Count > 1 && jGraphicalObject2.m_dfControl.zindex <= zindex)
			{
				jGraphicalObject2.m_dfControl.zindex = zindex + 1;
			}
			m_floaties.Add(jGraphicalObject2);
		}
	}

	private void CreateExplodingObjects(JObject obj, int frameSetIndex)
	{
		AARect aARect = new AARect();
		int objectImageWidth = m_pGameImageMgr.GetObjectImageWidth(ObjType.EXPLODING_OBJECT);
		int objectImageHeight = m_pGameImageMgr.GetObjectImageHeight(ObjType.EXPLODING_OBJECT);
		aARect.RectSetDimensions(objectImageWidth, objectImageHeight);
		aARect.RectAlignRect1InRect2(obj.m_sBRect, 0, 0);
		CreateAboveGroundSpecialObjectXY(ObjType.EXPLODING_OBJECT, frameSetIndex, aARect.x, aARect.y, -41 * 4, -41 * 4);
		aARect.RectAlignRect1InRect2(obj.m_sBRect, 2, 0);
		CreateAboveGroundSpecialObjectXY(ObjType.EXPLODING_OBJECT, frameSetIndex, aARect.x, aARect.y, 41 * 4, -41 * 4);
		aARect.RectAlignRect1InRect2(obj.m_sBRect, 0, 2);
		CreateAboveGroundSpecialObjectXY(ObjType.EXPLODING_OBJECT, frameSetIndex, aARect.x, aARect.y, -41 * 4, 41 * 4);
		aARect.RectAlignRect1InRect2(obj.m_sBRect, 2, 2);
		CreateAboveGroundSpecialObjectXY(ObjType.EXPLODING_OBJECT, frameSetIndex, aARect.x, aARect.y, 41 * 4, 41 * 4);
		if (obj.m_sBRect.dx > 2 * aARect.dx)
		{
			aARect.RectAlignRect1InRect2(obj.m_sBRect, 1, 0);
			CreateAboveGroundSpecialObjectXY(ObjType.EXPLODING_OBJECT, frameSetIndex, aARect.x, aARect.y, 0, -41 * 4);
			aARect.RectAlignRect1InRect2(obj.m_sBRect, 1, 2);
			CreateAboveGroundSpecialObjectXY(ObjType.EXPLODING_OBJECT, frameSetIndex, aARect.x, aARect.y, 0, 41 * 4);
		}
		if (obj.m_sBRect.dy > 2 * aARect.dy)
		{
			aARect.RectAlignRect1InRect2(obj.m_sBRect, 0, 1);
			CreateAboveGroundSpecialObjectXY(ObjType.EXPLODING_OBJECT, frameSetIndex, aARect.x, aARect.y, -41 * 4, 0);
			aARect.RectAlignRect1InRect2(obj.m_sBRect, 2, 1);
			CreateAboveGroundSpecialObjectXY(ObjType.EXPLODING_OBJECT, frameSetIndex, aARect.x, aARect.y, 41 * 4, 0);
		}
	}

	private void GetReplacementObjectLocation(AARect oldObjectBRect, ObjType newObjectType, int[] xAndYLoc, bool keepInBounds)
	{
		int objectImageWidth = m_pGameImageMgr.GetObjectImageWidth(newObjectType);
		int objectImageHeight = m_pGameImageMgr.GetObjectImageHeight(newObjectType);
		GetReplacementObjectLocation(oldObjectBRect, objectImageWidth, objectImageHeight, xAndYLoc, keepInBounds);
	}

	private void GetReplacementObjectLocation(AARect oldObjectBRect, int width, int height, int[] xAndYLoc, bool keepInBounds)
	{
		AARect aARect = new AARect(0, 0, width, height);
		aARect.RectAlignRect1InRect2(oldObjectBRect, 1, 1);
		if (keepInBounds)
		{
			aARect.RectEnsureRect1IsInRect2(m_cView.m_sWorldBRectWC);
		}
		xAndYLoc[0] = aARect.x;
		xAndYLoc[1] = aARect.y;
	}

	private void CreateReplacementObject(JObject oldObject, ObjType newObjectType, int xSpeed, int ySpeed, bool keepInBounds)
	{
		int[] xAndYLoc = new int[2];
		GetReplacementObjectLocation(oldObject.GetDrawRect(), newObjectType, xAndYLoc, keepInBounds);
		if (newObjectType == ObjType.EXPLODING_ROCKET_OBJECT)
		{
			ReuseOrCreateObject(false, m_pSpareExplodingRocketObjectList, m_pAboveGroundSpecialObjectList, newObjectType, 0, xAndYLoc[0], xAndYLoc[1], xSpeed, ySpeed);
		}
		else
		{
			CreateAboveGroundSpecialObjectXY(newObjectType, 0, xAndYLoc[0], xAndYLoc[1], xSpeed, ySpeed);
		}
	}

	private void CreateGhostObject(JObject oldObject, ObjType ghostType, int ySpeedMag)
	{
		CreateReplacementObject(oldObject, ghostType, 0, (oldObject.m_sBRect.y >= 32) ? (-ySpeedMag) : ySpeedMag, true);
	}

	private void CreateProjectileObjectXY(ObjType objectType, int frameSetIndex, int x, int y, int xSpeed, int ySpeed, AARect pathRect = null)
	{
		if (pathRect != null)
		{
			ReuseOrCreateObject(false, m_pSpareProjectileObjectList, m_pProjectileObjectList, objectType, frameSetIndex, x, y, xSpeed, ySpeed, null, 0, 0, 0, pathRect.x, pathRect.y, pathRect.dx, pathRect.dy);
		}
		else
		{
			ReuseOrCreateObject(false, m_pSpareProjectileObjectList, m_pProjectileObjectList, objectType, frameSetIndex, x, y, xSpeed, ySpeed);
		}
	}

	private int GetDistFromObject1ToObject2(AARect object1Rect, int object1XDir, int object1YDir, AARect object2Rect)
	{
		int[] array = new int[2];
		object1Rect.RectDistancesFromRect1ToRect2(object2Rect, array);
		if (object1XDir != 0 && array[1] == 0 && (array[0] == 0 || object1XDir == Dfn.DIR(array[0])))
		{
			return Math.Abs(array[0]);
		}
		if (object1YDir != 0 && array[0] == 0 && (array[1] == 0 || object1YDir == Dfn.DIR(array[1])))
		{
			return Math.Abs(array[1]);
		}
		return -1;
	}
}
