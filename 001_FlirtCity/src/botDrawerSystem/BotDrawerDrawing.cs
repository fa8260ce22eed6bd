/*
 * Builds a layered character from per-slot sprites. Each clothing or body part maps by name to a
 * slot index, a sprite object is created lazily for that slot from a prefab, and its image loads
 * asynchronously. BotDrawerDrawing tracks pending loads through Progress. When none remain and
 * drawing is enabled, it refreshes skin colour through BotDrawerSkin and then calls the owner's
 * callback. DrawPart also applies hat, hair and chest/censor visibility rules between slots. The
 * drawer classes below bind a player or an item list and supply fixed body parts for face and
 * organ-icon views.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace botDrawerSystem
{
    public class BotDrawerDrawing
    {
        public const string BIG_PARTS_SUFFIX = "_big";
        
        //view offset для академии
        private const float M_SALON_VIEW_FACE_POS_X = 0;
        private const float M_SALON_VIEW_FACE_POS_Y = 0;
        private const float F_SALON_VIEW_FACE_POS_X = 0.4f;
        private const float F_SALON_VIEW_FACE_POS_Y = 10f;
        //---------
        //view offset для большого лица в ф.кате и профиле
        private const float MENS_FACE_FULL_VIEW_SCALE = 0.345f;
        private const float WOMENS_FACE_FULL_VIEW_SCALE = 0.370f;

        private const float MENS_FACE_FULL_POS_X = 17f;
        private const float MENS_FACE_FULL_POS_Y = 33f;
        private const float WOMENS_FACE_FULL_POS_X = 17.01273f;
        private const float WOMENS_FACE_FULL_POS_Y = 36.6f;

        private const float DEFAULT_POS_Y = 32.96839f;

        /// <summary>
        /// Slots are created lazily by DrawItem and stay null until then. The array length is the
        /// number of names in E_Slots_male, and female slot indices index this same array.
        /// </summary>
        protected tk2dSprite[] slots = new tk2dSprite[Enum.GetNames(typeof (BotDrawerDefines.E_Slots_male)).Length]; 

        private bool flipped;

        private GameObject gameObject;
        private GameObject slotPrefab;
        //  Заглушка на шляпу.
        //  <summary>
        //  Определяет - есть ли у персонажа деталь обрезки волос на голове.
        //  </summary>
        protected bool hairHasCutPart;

        //  Если шляпу поднимаем, возвращаем волосы на место хвоста,
        //  но от определенной прически, а это відно разным персам по разному.
        //  Ставим флаг, что у пера есть хвост и при просчете опустим хвост на свое место,
        //  если все хорошо, если нет то нет.
        //  <summary>
        //  Определяет - есть ди у персонажа часть хвоста на волосах.
        //  </summary>
        protected bool hairHasTailPart;
        //  Конец заглушки на шляпу.

        private const int START_WIDGET_DEPTH = 1;
        /// <summary>
        /// startDepth and slotDepthStep set the local z of slot objects that lack a
        /// TK2DSpriteWidget; slots with a widget use widget depth instead.
        /// </summary>
        private float startDepth;
        private float slotDepthStep;
        private Progress progress = new Progress();
        
        private BotDrawerSkin skin = new BotDrawerSkin();
        private Action OnProgressEndDelegate;
        
        /// <summary>
        /// Slot indices already drawn since the last ResetBeforeDrawing; a second part for the same
        /// slot is hidden instead of drawn.
        /// </summary>
        private List<int> mDrawnParts = new List<int>();

        /// <summary>
        /// Chest and censor slot indices remembered from the latest DrawPart call, so onDrawEnd can
        /// hide the censor once the chest image arrives. Both are -1 until DrawPart runs.
        /// </summary>
        private int chestSpriteIndex = -1;
        private int censoredSpriteIndex = -1;

        public BotDrawerDrawing(
            bool flipped, 
            GameObject gameObject, 
            GameObject slotPrefab, 
            float startDepth, 
            float slotDepthStep, 
            Delegates.BoolDelegate isEnabled, 
            Action OnProgressEndDelegate)
        {
            this.flipped = flipped;
            // Progress asks isEnabled before reporting that all loads have finished. Its OnDrawEnd
            // runs OnProgressEnd, which refreshes skin colour and then calls
            // OnProgressEndDelegate.
            progress.isEnabled += isEnabled;
            progress.OnDrawEnd += OnProgressEnd;
            this.OnProgressEndDelegate = OnProgressEndDelegate;

            this.gameObject = gameObject;
            this.slotPrefab = slotPrefab;
            this.startDepth = startDepth;
            this.slotDepthStep = slotDepthStep;
        }

        private int GetSlotInt<T>(ItemPartInfo part) where T : IConvertible
        {
            // A part named "part_body" maps to the member ES_part_body of T; Enum.Parse throws
            // when T has no such member.
            var slot = "ES_" + part.name;
            var enumIndex = (T) Enum.Parse(typeof(T), slot);
            // Convert.ChangeType turns the enum value into its underlying int, which serves as the
            // slot index.
            return (int) Convert.ChangeType(enumIndex, typeof (int));
        }

        public void ResetBeforeDrawing()
        {
            // Must run before each full redraw; otherwise every slot drawn in an earlier pass
            // counts as a duplicate and is hidden.
            mDrawnParts.Clear();
        }

        /// <summary>
        /// Decides whether a part is visible, then draws it into its slot. A part is hidden when
        /// its clip is empty, when its slot was already drawn in this pass, or when it is head-cut
        /// or tail hair while the cap slot's sprite is active. Drawing into the cap slot hides any
        /// existing hair sprites, whether or not the cap itself ends up visible. Drawing the chest
        /// turns the censor slot on, and onDrawEnd turns it off again once the chest image loads.
        /// </summary>
        public void DrawPart<T>(ItemPartInfo part, int clothesCapTopInt, int hairHeadCut, int hairTail, int chestInt, int censoredInt, bool sex, bool dontUnload, bool salonMode, bool facePart = false) where T : IConvertible
        {
            int slotInt = GetSlotInt<T>(part);

            bool visible = true;
            if (string.IsNullOrEmpty(part.clip))
            {
                visible = false;
            }

            if (mDrawnParts.Contains(slotInt))
            {
                visible = false;
            }
            else
            {
                mDrawnParts.Add(slotInt);
            }

            //  Заглушка на шляпу для ГГ.
            if (slotInt == hairHeadCut)
            {
                //  Если ГГ есть волосы на голове.
                hairHasCutPart = true;

                //  Если в этом слоте картинка шляпы, или кепка (шляпу задвигаем другими проверками)
                //  И часть тела 0 - шапка\шляпа видна.
                if (slots[clothesCapTopInt] != null && slots[clothesCapTopInt].gameObject.activeSelf)
                {
                    visible = false;
                }
            }

            //  Если нашли слот шляпы\кепка.
            if (slotInt == clothesCapTopInt)
            {
                //  При добавлении части в слой шляпы или кепки - КОСТЫЛЬ:  Удаляем картинки причесок
                //  Так как иначе довольно сложно выйдет - потом и эти и другие картинки 
                //  меняют позицию и прячутся ч\з клипы, а это поверх головы и при изменении размера слетят или том
                //  самом превратятся в уебанство каким отличаются картинки у разных персов.
                //  В итоге нужно будет часть тела которая кепка\шляпа проверять, и, если €,
                //  часть которая есть у обоих - волосы на голове,
                //  то выкл. эти gameObject-ы.

                // Выключаем стрижечные волосы.
                if (slots[hairHeadCut] != null)
                    slots[hairHeadCut].gameObject.SetActive(false);

                // Выключаем волосы, что торчат с хвоста.
                if (slots[hairTail] != null)
                    slots[hairTail].gameObject.SetActive(false);
            }

            //  Если нашли слот волос сзади.
            if (slotInt == hairTail)
            {
                //  Если ГГ есть волосы сзади.
                hairHasTailPart = true;

                //  Аналогично проверяеться шапка\шляпа. Если выводится шапка\шляпа - картинка не отрисовывается.
                if (slots[clothesCapTopInt] != null && slots[clothesCapTopInt].gameObject.activeSelf)
                {
                    visible = false;
                }
            }

            //  При каждой отрисовки - сохраняем индекс у части грудь и процессии.
            //  отвечающие за отображение Цензурных картинок при обнаженной груди.
            chestSpriteIndex = chestInt;
            // These are stored on every call, even for unrelated parts, so onDrawEnd checks the
            // values from the latest call.
            censoredSpriteIndex = censoredInt;

            //  Если попалась часть грудь - флаг, что и нужно отображать процессию.
            if (slotInt == chestInt)
            {
                // The censor shows while the chest image is still loading; onDrawEnd turns it off
                // if the chest ends up active.
                if (slots[censoredInt] != null)
                    slots[censoredInt].gameObject.SetActive(true);
            }
            
            //  Если слот отображающий оргкны на теле уже был создан.
            if (slots[slotInt] != null)
            {
                // An existing slot is shown or hidden right away, so a part that became invisible
                // stops showing its previous image.
                slots[slotInt].gameObject.SetActive(visible);
            }

            // If StringUtils.IsEmptyOrZero is true for the clip, no image loads, but an existing
            // slot keeps the visibility set just above.
            if (visible && !StringUtils.IsEmptyOrZero(part.clip))
            {
                // The flipped clip is used only when the drawer is mirrored and such a clip
                // exists. Face parts get "_big" appended through getClipSuffix, so "f_eyes_3"
                // becomes "f_eyes_3_big".
                if (flipped && !StringUtils.IsEmptyOrZero(part.clipFlipped))
                {
                    DrawItem(slotInt, part.clipFlipped + getClipSuffix(facePart), sex, salonMode, dontUnload, facePart);
                }
                else
                {
                    DrawItem(slotInt, part.clip + getClipSuffix(facePart), sex, salonMode, dontUnload, facePart);
                }
            }
        }

        /// <summary>
        /// Creates the slot sprite on first use, registers it as pending in Progress, starts the
        /// asynchronous load with onDrawEnd as callback, then sets scale and position. A new slot
        /// for a skin organ joins the skin set and is coloured at once only if no other sprite is
        /// still loading.
        /// </summary>
        public void DrawItem(int index, string clip, bool sex, bool salonMode, bool dontUnload = false, bool facePart = false)
        {
            if (slots[index] == null)
            {
                GameObject go = NGUITools.AddChild(gameObject, slotPrefab);
                TK2DSpriteWidget widget = go.GetComponent<TK2DSpriteWidget>();
                if (widget != null)
                {
                    // Depth is START_WIDGET_DEPTH plus the slot index, so slot 5 gets depth 6.
                    widget.depth = START_WIDGET_DEPTH + index;
                }
                else
                {
                    //  Далее идет известный код с задачей установить правильную глубину (у части куда втыкают картинку bodyparts).
                    go.transform.localPosition = new Vector3(0, 0, startDepth + slotDepthStep * index);
                }

                tk2dSprite newSprite = go.GetComponent<tk2dSprite>();

                slots[index] = newSprite;
                if (sex)
                {
                    go.name = "" + index + (BotDrawerDefines.E_Slots_male)(index) + "M";
                }
                else
                {
                    go.name = "" + index + (BotDrawerDefines.E_Slots)(index) + "F";
                }

                if (skin.isSkinOrgan(index, sex))
                {
                    // isAllSpritesLoaded is read before this slot is added to Progress below, so
                    // it reflects only the other pending sprites.
                    skin.AddBodySprite(newSprite, isAllSpritesLoaded());
                }
            }

            // Progress ignores a sprite that is already pending, so redrawing a slot before its
            // previous load finishes keeps a single entry.
            progress.AddSpriteInProgress(slots[index]);
            CollectionManager.DrawImage(slots[index], clip, onDrawEnd, dontUnload);

            // Scale and position are applied right after the load request, not in the load
            // callback.
            SetDrawingScale(slots[index].transform, salonMode, sex, facePart);
        }

        /// <summary>
        /// Returns null when the part's slot has never been drawn.
        /// </summary>
        public tk2dSprite GetSprite<T>(ItemPartInfo part) where T : IConvertible
        {
            int slotInt = GetSlotInt<T>(part);
            return slots[slotInt];
        }
        
        public void SetSkinColorId(int id)
        {
            skin.SetSkinColorId(id);
        }

        public void UpdateSkinColor()
        {
            skin.UpdateSkinColor();
        }
        
        public void startBatchUpdate()
        {
            skin.startBatchUpdate();
        }

        public void finishBatchUpdate()
        {
            skin.finishBatchUpdate();
        }
        
        /// <summary>
        /// Hides every created slot and cancels its pending load, but keeps the sprites for reuse,
        /// unlike Clear. Each removal from Progress schedules a finish check, so the end callback
        /// can fire once nothing is pending.
        /// </summary>
        public void HideAll()
        {
            for (int i = 0; i < slots.Length; i++)
            {
                if (slots[i] != null)
                {
                    slots[i].gameObject.SetActive(false);
                    progress.RemoveSpriteFromProgress(slots[i]);
                    CollectionManager.CancelSprite(slots[i]);
                }
            }
        }

        /// <summary>
        /// Destroys all slot objects and empties both the pending list and the skin sprite set; the
        /// next DrawItem creates slots anew.
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < slots.Length; i++)
            {
                if (slots[i] != null)
                {
                    GameObject.Destroy(slots[i].gameObject);
                    slots[i] = null;
                }
            }
            progress.Clear();
            skin.Clear();
        }

        /// <summary>
        /// Для принудительного включения цензурной части для цензоров.
        /// </summary>
        /// <param name="index">Индекс слота.</param>
        public void TurnOnSlot(int index)
        {
            if (slots[index] != null)
            {
                slots[index].gameObject.SetActive(true);
            }
        }

        // При разных комбинациях одежды хак, кода для обхода ошибки одежды на шеф повара.
        public void CheckCensor(bool sex)
        {
            int censorIndex;
            int chestIndex;

            if (sex)
            {
                chestIndex = (int) BotDrawerDefines.E_Slots_male.ES_part_body;
                censorIndex = (int) BotDrawerDefines.E_Slots_male.ES_censoredTop;
            }
            else
            {
                chestIndex = (int) BotDrawerDefines.E_Slots.ES_part_body;
                censorIndex = (int) BotDrawerDefines.E_Slots.ES_censoredTop;
            }

            // Логика такая:
            // Если в слоте тела grud пусто или этот слот не активен, а цензорим что то и становится активным.
            if (slots[chestIndex] == null || !slots[chestIndex].gameObject.activeSelf)
            {
                if (slots[censorIndex] != null)
                {
                    slots[censorIndex].gameObject.SetActive(true);
                }
            }
            // В слоде цензора что то было - выключаем его отображение
            else if (slots[censorIndex] != null)
            {
                slots[censorIndex].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Returns "_big" only for forced big face sprites; subclasses can override the suffix.
        /// </summary>
        protected virtual string getClipSuffix(bool forceBigSprite)
        {
            if (forceBigSprite)
            {
                return BIG_PARTS_SUFFIX;
            }
            return string.Empty;
        }

        /// <summary>
        /// True when no sprite load is pending, which includes the state before anything has been
        /// drawn.
        /// </summary>
        public bool isAllSpritesLoaded()
        {
            return progress.GetCount() == 0;
        }
        
        /// <summary>
        /// Runs when a slot image finishes loading. If the loaded sprite is the active chest, the
        /// censor slot is turned off, undoing what DrawPart did when the chest was requested.
        /// </summary>
        private void onDrawEnd(tk2dBaseSprite sprite)
        {
            progress.RemoveSpriteFromProgress(sprite);
            //  Включаем\выключаем цензуру при просчете картинок,
            //  Это позволит при выключении нации - сразу закрыть женскую грудь
            //  даже если картинка просчиталась не сразу за пределами метода -> DrawItem();
            if ((chestSpriteIndex != -1 && slots[chestSpriteIndex] == sprite) && sprite.gameObject.activeSelf)
            {
                if (slots[censoredSpriteIndex] != null)
                    slots[censoredSpriteIndex].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Reached through Progress.OnDrawEnd; the skin refresh runs before the owner's callback.
        /// </summary>
        private void OnProgressEnd()
        {
            onOrgansUpdated();
            OnProgressEndDelegate();
        }

        private void onOrgansUpdated()
        {
            if (isAllSpritesLoaded())
            {
                skin.onOrgansUpdated();
            }
        }

        /// <summary>
        /// Outside salon mode, a face part is scaled down and moved to a fixed face position for
        /// its sex; a woman's face gets scale 0.370 at (17.01273, 36.6). Every other case resets
        /// scale to one. Salon face parts get a small per-sex offset, and non-face parts sit at
        /// zero in x and y. The z value is always kept, so the depth set in DrawItem survives.
        /// </summary>
        private void SetDrawingScale(Transform curSpriteTransf, bool salonMode ,bool sex, bool facePart)
        {
            //  В каталоге мы используем один большой спрайт который нужно ужать до необходимого размера.
            if (!salonMode && facePart) 
            {
                float scale = sex ? MENS_FACE_FULL_VIEW_SCALE : WOMENS_FACE_FULL_VIEW_SCALE;
                curSpriteTransf.localScale = new Vector3(scale, scale, 1f);

                float posX = sex ? MENS_FACE_FULL_POS_X : WOMENS_FACE_FULL_POS_X;
                float posY = facePart ? (sex ? MENS_FACE_FULL_POS_Y : WOMENS_FACE_FULL_POS_Y) : DEFAULT_POS_Y;

                curSpriteTransf.localPosition = new Vector3(posX, posY, curSpriteTransf.localPosition.z);
            }
            //  В Академии лицо размерами соответствует телу, так что смещение только что бы правильно встало.
            else
            {
                curSpriteTransf.localScale = Vector3.one;

                curSpriteTransf.localPosition = new Vector3(facePart ? (sex ? M_SALON_VIEW_FACE_POS_X : F_SALON_VIEW_FACE_POS_X) : M_SALON_VIEW_FACE_POS_X, 
                                                                     facePart ? (sex ? M_SALON_VIEW_FACE_POS_Y : F_SALON_VIEW_FACE_POS_Y) : M_SALON_VIEW_FACE_POS_Y, 
                                                                     curSpriteTransf.localPosition.z);
            }
        }

        public void SetOrgansTintColor(Color value)
        {
            skin.SetOrgansTintColor(value);
        }

        public void SetCustomSkinEnabled(bool value)
        {
            skin.SetCustomSkinEnabled(value);
        }

        public void ResetSkin()
        {
            skin.Reset();
        }

        /// <summary>
        /// Returns the live slot array, not a copy; its entries can be null.
        /// </summary>
        public tk2dSprite[] GetAllSprites()
        {
            return slots;
        }
    }

    /// <summary>
    /// Holds the skin-colour ID for one drawer and forwards colour, tint and batch calls to a
    /// BotSkinColor, which reads the ID back through getSkinColorID.
    /// </summary>
    public class BotDrawerSkin
    {
        private charRender.BotSkinColor m_BotSkinColor;
        private int skinColorId = -1;

        public BotDrawerSkin()
        {
            this.m_BotSkinColor = new charRender.BotSkinColor(new charRender.BotSkinColor.DGetSkinColor(getSkinColorID));
        }
        
        public void SetSkinColorId(int id)
        {
            skinColorId = id;
        }

        public void SetCustomSkinEnabled(bool value)
        {
            this.m_BotSkinColor.SetCustomSkinEnabled(value);
        }   

        public void SetOrgansTintColor(Color value)
        {
            this.m_BotSkinColor.SetTint(value);
        }
        
        public void startBatchUpdate()
        {
            m_BotSkinColor.StartBatchUpdate();
        }

        public void finishBatchUpdate()
        {
            m_BotSkinColor.FinishBatchUpdate();
        }

        public void onOrgansUpdated()
        {
            m_BotSkinColor.OnOrgansUpdated();
        }

        /// <summary>
        /// Censor slots never count as skin; any other slot counts when it appears in the body-part
        /// list or extra skin-part list for its sex.
        /// </summary>
        public bool isSkinOrgan(int slotIndex, bool sex)
        {
            if (sex)
            {
                if (slotIndex == (int) BotDrawerDefines.E_Slots_male.ES_censoredTop)
                {
                    return false;
                }
                if (Array.IndexOf(BotDrawerDefines.bodypartsEnums_m, slotIndex) >= 0)
                {
                    return true;
                }
                if (Array.IndexOf(BotDrawerDefines.EXTRA_SKIN_PARTS_M, slotIndex) >= 0)
                {
                    return true;
                }
            }
            else
            {
                if (slotIndex == (int)BotDrawerDefines.E_Slots.ES_censoredTop)
                {
                    return false;
                }
                if (Array.IndexOf(BotDrawerDefines.bodypartsEnums_f, slotIndex) >= 0)
                {
                    return true;
                }
                if (Array.IndexOf(BotDrawerDefines.EXTRA_SKIN_PARTS_F, slotIndex) >= 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// This is -1 until SetSkinColorId is called, and again after Reset or Clear.
        /// </summary>
        protected virtual int getSkinColorID()
        {
            return skinColorId;
        }

        public void AddBodySprite(tk2dBaseSprite sprite, bool needUpdateSprite)
        {
            m_BotSkinColor.AddBodySprite(sprite, needUpdateSprite);
        }

        public void UpdateSkinColor()
        {
            m_BotSkinColor.OnOrgansUpdated();
        }
   
        /// <summary>
        /// Reset only forgets the colour ID; Clear also drops the registered body sprites.
        /// </summary>
        public void Reset()
        {
            skinColorId = -1;
        }

        public void Clear()
        {
            m_BotSkinColor.Clear();
            skinColorId = -1;
        }
    }

    /// <summary>
    /// A face-only drawer for the current user. It builds a FaceBotDrawerDrawing in place of the
    /// base drawing, mirrors it when the x scale is negative, and always draws in salon mode.
    /// </summary>
    public class FaceBotDrawer : UserBotDrawer
    {
        private readonly Vector3 fPosition = new Vector3(0, 0, 0);
        private readonly Vector3 mPosition = new Vector3(0, 0.05f, 0);

        protected override void Awake()
        {
            m_drawing = new FaceBotDrawerDrawing(transform.localScale.x < 0, gameObject, slotPrefab, startDepth, slotDepthStep, isEnabled, OnProgressEnd);

            BindPlayer(Singleton<User>.instance.playerData);
        }

        public void Start()
        {
            // Male faces sit 0.05 higher in local y.
            transform.localPosition = bindedPlayer.sex ? mPosition : fPosition;
        }

        /// <summary>
        /// Draws the fixed cape into the censor slot and the salon model into the body slot,
        /// turning each slot on first.
        /// </summary>
        protected override void UpdateBodyParts(bool sex)
        {
            string clip;

            if (sex)
            {
                m_drawing.TurnOnSlot((int) BotDrawerDefines.E_Slots_male.ES_censoredTop);
                clip = (sex ? "m" : "f") + "_cape_1";
                m_drawing.DrawItem((int)BotDrawerDefines.E_Slots_male.ES_censoredTop, clip, sex, false);
            }
            else
            {
                m_drawing.TurnOnSlot((int)BotDrawerDefines.E_Slots.ES_censoredTop);
                clip = (sex ? "m" : "f") + "_cape_1";
                m_drawing.DrawItem((int)BotDrawerDefines.E_Slots.ES_censoredTop, clip, sex, false);
            }

            clip = (sex ? "m" : "f") + "_salon_model";

            if (sex)
            {
                m_drawing.TurnOnSlot((int) BotDrawerDefines.E_Slots_male.ES_part_body);
                m_drawing.DrawItem((int)BotDrawerDefines.E_Slots_male.ES_part_body, clip, sex, false);
            }
            else
            {
                m_drawing.TurnOnSlot((int) BotDrawerDefines.E_Slots.ES_part_body);
                m_drawing.DrawItem((int)BotDrawerDefines.E_Slots.ES_part_body, clip, sex, false);
            }
        }

        public override void DrawBot(IEnumerable<Item> items, bool sex, bool salonMode = true)
        {
            List<Item> partsToShow = new List<Item>();
            foreach (Item item in items)
            {
                // Показывать только органы и аксессуару для лица, лицо и текстуры голов рисуются отдельно в BotDrawerDrawing.
                if (item.isOrgan() || item.isFaceAccessoire())
                {
                    partsToShow.Add(item);
                }
            }
            base.DrawBot(partsToShow, sex, true);
        }
    }

    public class FaceBotDrawerDrawing : BotDrawerDrawing
    {
        public FaceBotDrawerDrawing(
            bool flipped, 
            GameObject gameObject, 
            GameObject slotPrefab, 
            float startDepth, 
            float slotDepthStep, 
            Delegates.BoolDelegate isEnabled, Action OnProgressEndDelegate) : base(flipped, gameObject, slotPrefab, startDepth, slotDepthStep, isEnabled, OnProgressEndDelegate)
        {
        }

        /// <summary>
        /// Uses the same rule as the base class: "_big" only for forced big face sprites.
        /// </summary>
        protected override string getClipSuffix(bool forceBigSprite)
        {
            return forceBigSprite ? BIG_PARTS_SUFFIX : string.Empty;
        }
    }

    /// <summary>
    /// A preview drawer that shows one organ on a default body built from fixed item IDs for each
    /// sex. It clears all slots before each bind.
    /// </summary>
    public class OrganIconBotDrawer : UserBotDrawer
    {
        protected override void Awake()
        {
            base.Awake();
            reset();
        }

        private void reset()
        {
            m_drawing.Clear();
        }

        /// <summary>
        /// Only stores the player, unlike the base BindPlayer, which also clears the slots and
        /// draws the player's equipment.
        /// </summary>
        public override void BindPlayer(Player player)
        {
            bindedPlayer = player;
        }

        public void BindOrgan(Item organ)
        {
            reset();

            //  Выводим дефолтного бота, содержащего все тело.
            //  Рисуем на нем "органа".., по которому определяется

            if (organ != null)
            {
                // bindedPlayer must already be set through BindPlayer, because its sex picks the
                // default set.
                int[] ids = bindedPlayer.sex ? defIdsMale : defIdsFemale;
                List<Item> organs = Shop.Instance.GetItemsById(ids);

				    BotDrawerData.AddItem(organs, organ);

                DrawBot(organs);
            }
        }

        /// <summary>
        /// Supplies only a head and ears for the preview body.
        /// </summary>
        protected override void UpdateBodyParts(bool sex)
        {
            string clip;

            if (sex)
            {
                clip = "bot_m-body_head";
                m_drawing.DrawItem((int)BotDrawerDefines.E_Slots_male.ES_part_head, clip, sex, false);

                clip = "bot_m_ear";
                m_drawing.DrawItem((int)BotDrawerDefines.E_Slots_male.ES_part_ear, clip, sex, false);
            }
            else
            {
                clip = "bot_f-body_head";
                m_drawing.DrawItem((int)BotDrawerDefines.E_Slots.ES_part_head, clip, sex, false);

                clip = "bot_f_ear";
                m_drawing.DrawItem((int)BotDrawerDefines.E_Slots.ES_part_ear, clip, sex, false);
            }
        }

        private static readonly int[] defIdsMale = new int[] { 60, 82, 150, 88 };
        private static readonly int[] defIdsFemale = new int[] { 46, 65, 220, 86 };
    }

    /// <summary>
    /// Draws a bound player's equipment; BindPlayer hides the object, runs Init once, clears all
    /// slots and redraws.
    /// </summary>
    public class PlayerBotDrawer : BotDrawerBasic
    {
        public Player bindedPlayer { get; protected set; }

        public virtual void BindPlayer(Player player)
        {
            gameObject.SetActive(false);

            bindedPlayer = player;

            if (!mInited)
            {
                Init();
            }

            m_drawing.Clear();
            DrawBot(bindedPlayer.equipedItemsIds, bindedPlayer.sex);
        }

        /// <summary>
        /// Draws with the bound player's sex, outside salon mode.
        /// </summary>
        public virtual void DrawBot(IEnumerable<Item> items)
        {
            //  Дальше мы рисуем по сдхеме - в мене ГГ
            DrawBot(items, bindedPlayer.sex, false);
        }

        public virtual void UpdateBodyParts()
        {
            UpdateBodyParts(bindedPlayer.sex);
        }

        public tk2dSprite[] GetSpritesForItem(Item item)
        {
            return GetSpritesForItem(item, bindedPlayer.sex);
        }
    }

    /// <summary>
    /// Tracks sprites whose images are still loading. Each removal schedules checkDrawFinishing
    /// through EventDispatcher.AddSingleCall. That check raises OnDrawEnd only when no sprite is
    /// pending and isEnabled returns true.
    /// </summary>
    public class Progress
    {
        public Delegates.BoolDelegate isEnabled;

        public Action OnDrawEnd;
        
        protected List<tk2dBaseSprite> spritesInProgress = new List<tk2dBaseSprite>();

        public void AddSpriteInProgress(tk2dBaseSprite sprite)
        {
            // A sprite is listed at most once, so a single removal clears it however many times it
            // was added.
            if (!spritesInProgress.Contains(sprite))
            {
                spritesInProgress.Add(sprite);
            }
        }

        public void RemoveSpriteFromProgress(tk2dBaseSprite sprite)
        {
            spritesInProgress.Remove(sprite);

            SingletonBehaviour<EventDispatcher>.instance.AddSingleCall(checkDrawFinishing, false);
        }

        public int GetCount()
        {
            return spritesInProgress.Count;
        }
        
        public void checkDrawFinishing()
        {
            if (spritesInProgress.Count == 0 && isEnabled())
            {
                SaveCalls.Call(OnDrawEnd);
            }
        }

        public void Clear()
        {
			// During application quit it returns without touching the list or EventDispatcher.
			if (EventDispatcher.appQuitting)
                return;
			
            spritesInProgress.Clear();
			
			// Drops an already scheduled finish check, so that check does not run after the list
			// has been emptied.
			SingletonBehaviour<EventDispatcher>.instance.RemoveSingleCall(checkDrawFinishing);
        }
    }

    /// <summary>
    /// Binds the current user's player data when the component wakes; Rebind can repeat that later.
    /// </summary>
    public class UserBotDrawer : PlayerBotDrawer
    {
        protected override void Awake()
        {
            base.Awake();

            Rebind();
        }

        public void Rebind()
        {
            BindPlayer(Singleton<User>.instance.playerData);
        }
    }
}
