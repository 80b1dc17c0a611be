/*
 * Runs a draggable, dressable character in a Unity scene. It subscribes to mouse and drag events
 * from the PickController on the same object, and to received and removed events from each
 * body-part Container. Dragging over an empty sitting or sleeping area switches the stance. A
 * stance change swaps the main sprite, moves the hand and feet containers to per-stance offsets,
 * rotates the body and notifies clothing and any OnChangeState listener. When a visibility object
 * reports the character hidden, it stores its position and stance and joins the menu's characters
 * layout. When visible again, it restores them. Start fills every component reference the handlers
 * and ChangeStance later use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Zalmera {
    /// <summary>
    /// Start takes the PickController from GetComponent and uses it without a null check, so this
    /// GameObject must carry one.
    /// </summary>
    public class CharController : MonoBehaviour{
        //Static reference to remebmber if a character is being moved around
        public static bool HoldingCharacter = false;

        //charater internal numbers
        private int charNumber;
        /// <summary>
        /// Passed to MenuCanvas each time the character is placed in the characters layout, both in
        /// VisChanged and when dropped over UI in OnMouseUpHandler.
        /// </summary>
        public float MenuOffset = 0;
        
        /// <summary>
        /// sets this gameobject as a dummy.
        /// References:
        /// In function: Start
        /// </summary>
        public bool isDummy = false;
        
        /// <summary>
        /// Sets the CharacterType
        /// </summary>
        public CharacterType CharType;

        /// <summary>
        /// Only the two baby values and MOM get special handling. Babies tilt over a hand and keep
        /// their hand and feet positions when sitting; only a MOM's hands keep another character
        /// instead of discarding it.
        /// </summary>
        public enum CharacterType {
            DAD, MOM, TEENBOY, TEENGIRL, BOY, GIRL, BABYBOY, BABAYGIRL
        }

        /// <summary>
        /// Each stance maps to one of the three sprites below and to a body rotation in
        /// ChangeStance: 0 degrees for STANDING and SITTING, 90 degrees for SLEEPING.
        /// </summary>
        public enum StanceTypes {
            STANDING, SITTING, SLEEPING
        }
        [Header("Stance Options")]
        public StanceTypes CurrentStance;
        public Sprite Standing;
        public Sprite Sitting;
        public Sprite Sleeping;

        /// <summary>
        /// sitOffset is read only for the hands and feet, and sleepOffset only for the feet. Only
        /// the x and y of an offset are applied; the container keeps its current z.
        /// </summary>
        [System.Serializable]
        public class CharContainer {
            public Container container;
            public Vector3 sitOffset;
            public Vector3 sleepOffset;
            /// <summary>
            /// Being internal, Unity does not serialize it, so it holds nothing until Start copies
            /// the container's local position into it; ChangeStance restores that position when
            /// standing.
            /// </summary>
            internal Vector3 defaultPos;
        }

        [Header("")]
        public CharContainer LeftHand;
        public CharContainer RightHand;
        public CharContainer Glasess;
        public CharContainer Hat;
        public CharContainer Hair;
        public CharContainer Mouth;
        public CharContainer Neck;
        public CharContainer Outfit;
        public CharContainer Accesories;
        public CharContainer Feet;

        private Rigidbody2D rigid;
        /// <summary>
        /// GoToMenu records this collider's enabled state in wasEnabled and forces it on; ResetVis
        /// writes the recorded state back.
        /// </summary>
        private BoxCollider2D box;//remember if the box was enables so it can be resets on being removed -- A fix reseting boxcollider !enable when removes

        public Transform menuPosition;
        /// <summary>
        /// In Start visibilityObject is instantiate
        /// </summary>
        public GameObject visibilityPrefab;
        /// <summary>
        /// Created in Start for non-dummies that have a visibilityPrefab. While the character is
        /// hidden, it sits under the character's former parent, and on becoming visible again that
        /// parent is read back to re-parent the character.
        /// </summary>
        public GameObject visibilityObject{
            get; set;
        }
        PickController pc;
        /// <summary>
        /// Set from the current position in Start, then overwritten each time VisChanged hides the
        /// character; restored when it becomes visible again.
        /// </summary>
        Vector3 savedPos;
        StanceTypes savedStance;

        public Vector3 initialPosition;

        /// <summary>
        /// RestoreStack re-enables every collider in this list and then empties it.
        /// </summary>
        public List<BoxCollider2D> disableStack = new List<BoxCollider2D>();
        MenuLockItem lockItem;
        Clothing clothing;
        /// <summary>
        /// A single-bit mask for the "GroundColliders" layer; if that layer had index 8, the mask
        /// would be 1 &lt;&lt; 8 = 256. OnDragg builds its own local mask of the same name.
        /// </summary>
        LayerMask mask;

        /// <summary>
        /// Incremented once in every Start, and the new value becomes that character's charNumber.
        /// The n-th character to start therefore gets n, and begin() delays its first hide by n
        /// frames.
        /// </summary>
        public static int CharCount = 0;
        public void RestoreStack(){
            foreach(BoxCollider2D b in disableStack){
                b.enabled = true;
            }
            disableStack.Clear();
        }

        /// <summary>
        /// Registers the character with GameManager, fills component references, records each
        /// container's default local position and subscribes handlers. The defaults must be
        /// recorded before RefreshStance runs, because ChangeStance restores them when standing.
        /// </summary>
        private void Start() {
            GameManager.Instance.allCharacters.Add(this);
            CharCount++;
            charNumber = CharCount;
            savedPos = transform.position;
            Help.FillComponent(gameObject, ref rigid);
            Help.FillComponent(gameObject, ref box);
            Help.FillComponent(gameObject, ref lockItem);
            Help.FillComponent(Outfit.container.gameObject, ref clothing);

            pc = GetComponent<PickController>();
            // These two subscriptions are made for dummies too; every other mouse handler below is
            // added only for non-dummies.
            pc.OnMouseDragCollHit += OverContainer;
            pc.OnMouseDrag += OnDragg;

            //Save the initial position for all containers
            #region Save the initial position for all containers
            //Save the initial position for all containers
            if(LeftHand.container != null && !isDummy)
                LeftHand.defaultPos = LeftHand.container.transform.localPosition;
            if(RightHand.container != null && !isDummy)
                RightHand.defaultPos = RightHand.container.transform.localPosition;

            // Glasses, hat, neck, outfit, accessories and feet get a default position even on a
            // dummy; hands, mouth and hair only on a non-dummy.
            if(Glasess.container != null)
                Glasess.defaultPos = Glasess.container.transform.localPosition;
            if(Hat.container != null)
                Hat.defaultPos = Hat.container.transform.localPosition;

            if(Mouth.container != null && !isDummy)
                Mouth.defaultPos = Mouth.container.transform.localPosition;
            if(Neck.container != null)
                Neck.defaultPos = Neck.container.transform.localPosition;

            if(Outfit.container != null)
                Outfit.defaultPos = Outfit.container.transform.localPosition;
            if(Accesories.container)
                Accesories.defaultPos = Accesories.container.transform.localPosition;

            if(Hair.container != null && !isDummy)
                Hair.defaultPos = Hair.container.transform.localPosition;
            if(Feet.container != null)
                Feet.defaultPos = Feet.container.transform.localPosition;
            #endregion

            if(!isDummy)
                pc.OnMouseDragCollHit += HandleOnMouseDragCollHit;

            if(!isDummy)
                pc.OnMouseDragNoCollHit += HandleOnMouseDragNoCollHit;

            if(!isDummy)
                pc.OnMouseDown += OnMouseDownHandler;

            if(!isDummy)
                pc.OnMouseUp += OnMouseUpHandler;

            //Register events on received and removed objects on all containers
            #region Register events on received and removed objects on all containers
            //Register events on received and removed objects on all containers
            if(!isDummy && LeftHand.container != null) {
                // Hands and mouth are wired only for non-dummies; no handlers are attached here
                // for the hair or feet containers.
                LeftHand.container.OnReceivedObject += HandleLeftHandRecived;
                LeftHand.container.OnRemovedObject += HandleLeftHandRemoved;
            }
            if(!isDummy && RightHand.container != null) {
                RightHand.container.OnReceivedObject += HandleRightHandRecived;
                RightHand.container.OnRemovedObject += HandleRightHandRemoved;
            }

            if(Glasess.container != null) {
                Glasess.container.OnReceivedObject += HandleGlasessRecived;
                Glasess.container.OnRemovedObject += HandleGlasessRemoved;
            }
            if(Hat.container != null) {
                Hat.container.OnReceivedObject += HandleHatRecived;
                Hat.container.OnRemovedObject += HandleHatRemoved;
            }

            if(!isDummy && Mouth.container != null) {
                Mouth.container.OnReceivedObject += HandleMouthRecived;
                Mouth.container.OnRemovedObject += HandleMouthRemoved;
            }

            if(Neck.container != null) {
                Neck.container.OnReceivedObject += HandleNeckRecived;
                Neck.container.OnRemovedObject += HandleNeckRemoved;
            }

            if(Outfit.container != null) {
                Outfit.container.OnReceivedObject += HandleOutfitRecived;
                Outfit.container.OnRemovedObject += HandleOutfitRemoved;
            }

            if(Accesories.container != null) {
                Accesories.container.OnReceivedObject += HandleAccesoriesRecived;
                Accesories.container.OnRemovedObject += HandleAccesoriesRemoved;
            }
            #endregion

            // Sets the current stance and sprite acording to the starting stance
            if(!isDummy)
                RefreshStance();

            // Instatiate visibilityOblect
            if(!isDummy && visibilityPrefab != null) {
                // Spawned at the character's position and parented to it, so it follows the
                // character until VisChanged hides the character and detaches it.
                visibilityObject = Instantiate(visibilityPrefab, transform.position, Quaternion.identity);
                visibilityObject.transform.parent = transform;
                visibilityObject.GetComponent<Visibiliti>().OnVisibility += VisChanged;
                visibilityObject.SetActive(true);

                // Recorded only in this branch, so it stays at its default for dummies and
                // characters without a visibilityPrefab.
                initialPosition = transform.position;
                StartCoroutine(begin()); 
            }
            mask = 1 << LayerMask.NameToLayer("GroundColliders");
        }

        /// <summary>
        /// Waits for the end of the frame, then charNumber frames, then the end of another frame,
        /// and finally sends a hide. For example, the third character started waits three extra
        /// frames, so characters reach the menu layout one frame apart in start order.
        /// </summary>
        IEnumerator begin(){
            yield return new WaitForEndOfFrame();
            for(int i = 0; i < charNumber;) { yield return null; i++; }
            yield return new WaitForEndOfFrame();
            VisChanged(false);
        }

        /// <summary>
        /// Brings a hidden character back: it reactivates it, puts visibilityObject back at its
        /// local origin and restores the box collider to the state recorded by the last GoToMenu
        /// call. It then takes the character out of the characters layout.
        /// </summary>
        public void ResetVis(){
            gameObject.SetActive(true);
            visibilityObject.transform.parent = transform;
            visibilityObject.transform.localPosition = Vector3.zero;
            box.enabled = wasEnabled;
                
            MenuCanvas.Instance.RemoveFromLayout(gameObject, MenuLayout.LayoutType.CharactersLayout);
        }

        /******************************************************************************************
        * @visibilityObject.cs -> Visibiliti -> OnVisibility functions for setting the CharController 
        * as visible/invisible
        ******************************************************************************************/
        private void VisChanged(bool visible) {
            Container con = GetComponentInParent<Container>();
            // A hide for an object already inactive in the hierarchy is ignored, so it cannot
            // overwrite savedPos and savedStance a second time.
            if(gameObject.activeInHierarchy == false && visible == false){ return;}
            // A character whose MenuLockItem is locked never comes back on a visible event.
            if(visible && lockItem.IsLocked == true) return;

            if(visible) {
                // A visible event on a character that is already active changes nothing.
                if(gameObject.activeInHierarchy == false) {
                    //parent is null when disabled is disables
                    if(visibilityObject.transform.parent == null)
                        transform.parent = null;
                    else
                        transform.parent = visibilityObject.transform.parent;

                    // visibilityObject is re-parented only after its parent has been read above;
                    // doing it first would lose the character's former parent.
                    visibilityObject.transform.parent = transform;
                    transform.position = savedPos;
                    // The stance is restored before ResetVis reactivates the object, so it
                    // reappears already in the stance it had when hidden.
                    ChangeStance(savedStance);
                    ResetVis();
                }
            } else {
                // visibilityObject is detached first, so it stays behind in the scene while the
                // character goes to the menu and can still report visibility.
                visibilityObject.transform.parent = transform.parent;
                savedPos = transform.position;
                savedStance = CurrentStance;
                // Forced to standing so the menu shows the standing sprite; savedStance keeps the
                // real stance for later.
                ChangeStance(StanceTypes.STANDING);
                MenuCanvas.Instance.AddItemToLayout(gameObject, MenuLayout.LayoutType.CharactersLayout, false, MenuOffset);
            }
        }

        /// <summary>
        /// Starts at 0, so the first drag frame whose sort order is not 0 updates the hand
        /// particles.
        /// </summary>
        private int lastSortingOrder;
        private bool wasEnabled;

        /// <summary>
        /// Runs on every drag frame. When the character's y minus the z of the bounds from
        /// CalculateSpritesBound is below zero, for example -1 - 0.5 = -1.5, it casts a ray down
        /// from the collider's bottom. With no ground hit, the character is sorted to order 1011 on
        /// "S_DRAG".
        /// </summary>
        private void OnDragg(){

            Vector4 point = pc.CalculateSpritesBound();
            if(transform.position.y  - point.z < 0){
                Vector2 origin = transform.position;
                // Bottom centre of the polygon collider's bounds: centre minus half the height.
                // Only its y is used, so the ray starts at the character's x on that bottom edge.
                Vector2 end = pc.PolyColliderObj.bounds.center - new Vector3(0, pc.PolyColliderObj.bounds.extents.y);
                origin.y = end.y;

                LayerMask mask = 1 << LayerMask.NameToLayer("GroundColliders");
                // The ray looks at most 100 units down and only hits colliders on the ground
                // layer.
                RaycastHit2D hit = Physics2D.Raycast(origin, Vector2.down, 100, mask);                
                if(hit.collider == null)
                    pc.SetSortingOrderTo(1011, "S_DRAG");

            }

            // Particle renderers in the hands are only updated when the main sprite's order has
            // changed since the last drag frame; lastSortingOrder remembers the last order seen.
            if(lastSortingOrder != pc.MainSprite.sortingOrder){
                lastSortingOrder = pc.MainSprite.sortingOrder;
                ParticleSystemRenderer[] p;
                // GetComponentsInChildren skips inactive objects by default, so while sleeping,
                // with both hands deactivated, no hand particles are updated.
                p = LeftHand.container.GetComponentsInChildren<ParticleSystemRenderer>();
                foreach(ParticleSystemRenderer item in p){
                    item.sortingOrder = pc.MainSprite.sortingOrder;
                }
                p = RightHand.container.GetComponentsInChildren<ParticleSystemRenderer>();
                foreach(ParticleSystemRenderer item in p){
                    item.sortingOrder = pc.MainSprite.sortingOrder;
                }
            }
        }
        /// <summary>
        /// Runs on every drag collision hit. GetComponentInParent also checks the container's own
        /// object. A container owned by a character that is not MOM is ignored; a container without
        /// an owning character passes through.
        /// </summary>
        private void OverContainer(Container container){
           CharController p = container.GetComponentInParent<CharController>();
           if(p != null){
               if(p.CharType != CharacterType.MOM) return;
           }

           // CharHandL is handled together with CharHandR: babies tilt 30 degrees over the right
           // hand and -30 degrees over the left.
           if(container.tagName == TagName.CharHandR || container.tagName == TagName.CharHandL){
               if(CharType == CharController.CharacterType.BABYBOY || CharType == CharController.CharacterType.BABAYGIRL){
                   if(container.tagName == TagName.CharHandR){
                       transform.rotation = Quaternion.Euler(new Vector3(0, 0, 30));
                   }else{
                       transform.rotation = Quaternion.Euler(new Vector3(0, 0, -30));
                   }
               }
           }
        }
        /// <summary>
        /// The stance depends on the hovered container's tag and on it having no children; an
        /// occupied seat or bed counts as standing. In every branch the character takes the hovered
        /// sprite's sort order and layer, if it has a SpriteRenderer. Repeat calls with the same
        /// stance return early in ChangeStance.
        /// </summary>
        private void HandleOnMouseDragCollHit(Container HoveringOver) {
            SpriteRenderer hoverSprite = HoveringOver.GetComponent<SpriteRenderer>();
            if(HoveringOver.tagName == TagName.SittingArea && HoveringOver.transform.childCount == 0) {
                ChangeStance(CharController.StanceTypes.SITTING);
                if(hoverSprite != null)
                    pc.SetSortingOrderTo(hoverSprite.sortingOrder, hoverSprite.sortingLayerName);
            } else if (HoveringOver.tagName == TagName.SleepingArea && HoveringOver.transform.childCount == 0){
                ChangeStance(CharController.StanceTypes.SLEEPING);
                if(hoverSprite != null)
                    pc.SetSortingOrderTo(hoverSprite.sortingOrder, hoverSprite.sortingLayerName);
            } else {
                ChangeStance(CharController.StanceTypes.STANDING);
                if(hoverSprite != null)
                    pc.SetSortingOrderTo(hoverSprite.sortingOrder, hoverSprite.sortingLayerName);
            }
        }

        /// <summary>
        /// Clears any tilt set by OverContainer and returns to standing once the drag leaves every
        /// container.
        /// </summary>
        private void HandleOnMouseDragNoCollHit() {
            if(transform.rotation.eulerAngles.z != 0)  transform.rotation =  Quaternion.identity;
            ChangeStance(CharController.StanceTypes.STANDING);
        }

        /// <summary>
        /// Parks the character at menuPosition: it records the collider's enabled state for
        /// ResetVis, enables the collider, clears rotation, snaps to the local origin and turns the
        /// rigidbody kinematic so physics does not move it.
        /// </summary>
        public void GoToMenu(){ 
            wasEnabled = box.enabled;
            box.enabled = true;
            transform.rotation = Quaternion.identity;
            transform.parent = menuPosition;
            transform.localPosition = Vector3.zero;
            rigid.isKinematic = true;
        }

        /// <summary>
        /// Sets the static HoldingCharacter flag and notifies EventsManager. It slightly enlarges
        /// the root and the first child as grab feedback, so the character needs at least one
        /// child.
        /// </summary>
        private void OnMouseDownHandler(){
            HoldingCharacter = true;
            EventsManager.Instance.TriggerCharacterDragState(true);
            transform.localScale = new Vector3(1.015f, 1.015f, 1f);
            transform.GetChild(0).localScale = new Vector3(1.006f, 1.006f, 1f);
            SoundManager.Instance.Play(SoundManager.SoundType.Effect, "grab character", 0.8f);

        }

        /// <summary>
        /// With a menu layout visible, a drop over the UI adds the character to the layout, makes
        /// it kinematic and returns at once. Otherwise a non-kinematic character with no ground
        /// below, checked as in OnDragg, is added to the layout with the flag set to true.
        /// </summary>
        private void OnMouseUpHandler() {
            HoldingCharacter = false;
            EventsManager.Instance.TriggerCharacterDragState(false);
            if(MenuCanvas.Instance.IsAnyLayoutVisible()){
                if(MenuCanvas.Instance.AddIfOverUI(gameObject, MenuLayout.LayoutType.CharactersLayout, MenuOffset)) {
                    pc.RigidbodyObj.isKinematic = true;
                    return;
                } else {
                    Vector4 point = pc.CalculateSpritesBound();
                    if(transform.position.y  - point.z < 0 && !pc.RigidbodyObj.isKinematic) {
                        Vector2 origin = transform.position;
                        Vector2 end = pc.PolyColliderObj.bounds.center - new Vector3(0, pc.PolyColliderObj.bounds.extents.y);
                        origin.y = end.y;

                        // Rebuilds the mask field with the same value Start gave it.
                        mask = 1 << LayerMask.NameToLayer("GroundColliders");
                        RaycastHit2D hit = Physics2D.Raycast(origin, Vector2.down, 100, mask);                
                        if(hit.collider == null)
                            MenuCanvas.Instance.AddItemToLayout(gameObject, MenuLayout.LayoutType.CharactersLayout, true, MenuOffset);
                    }
                }
            }

            // Reverses the grab scaling from OnMouseDownHandler.
            transform.GetChild(0).localScale = new Vector3(1f, 1f, 1f);
            transform.localScale = new Vector3(1f, 1f, 1f);
            // A kinematic character plays the drop sound only when its parent is not a Container.
            // A non-kinematic one plays it unless it sits under menuPosition.
            if(rigid.isKinematic) {
                Container hovering = null;
                if(transform.parent != null)  hovering = transform.parent.GetComponent<Container>();
                if(hovering == null) {
                    SoundManager.Instance.Play(SoundManager.SoundType.Effect, "General Drop Sound", 0.8f);
                }
            } else { //Object is not reparent - found empty space
                    if(transform.parent != menuPosition)
                        SoundManager.Instance.Play(SoundManager.SoundType.Effect, "General Drop Sound", 0.8f);
            }
        }

        /// <summary>
        /// Handles object reseiving from Left Hand
        /// changes the objects rotation to identity
        /// </summary>
        /******************************************************************************************
        * @LeftHand -> OnReceivedObject event handler function
        ******************************************************************************************/
        private void HandleLeftHandRecived(PickController Obj) {
            // Reacts only when the received object is another character. Any other item is left as
            // the container placed it.
            if(Obj.GetComponent<CharController>() != null){
                if(CharType != CharacterType.MOM) { //if special character ( baby )
                    LeftHand.container.Discard(Obj);//don't make the object child, it is not allowed
                    Obj.onFreezeLayer = false;
                    Obj.SetSpritesSortingOrders();
                    Obj.transform.rotation = Quaternion.identity;
                }else{//parent cannot be held with hand so, rotate it and move it near position of BabyL for hold effect
                    Obj.transform.rotation =  Quaternion.Euler(new Vector3(0,0,-30)); 
                    // Translate works in the object's own space by default, so the shift of -0.2
                    // and 0.5 follows the -30 degree tilt just applied.
                    Obj.transform.Translate(-0.2f,0.5f,0);
                }
            }
        }

        private void HandleLeftHandRemoved(PickController Obj) {
            //reset rotation of the item removed from left hand
            Obj.transform.rotation = Quaternion.Euler(Vector3.zero);
        }

        /// <summary>
        /// Waits for the end of the frame, then detaches p from its parent and re-applies its
        /// sprite sorting orders.
        /// </summary>
        IEnumerator waitRem(PickController p){
            yield return new WaitForEndOfFrame();
            p.transform.parent = null;
            p.onFreezeLayer = false;
            p.SetSpritesSortingOrders();
        }

        /// <summary>
        /// Waits for the end of the frame before handing p to container c.
        /// </summary>
        IEnumerator waitRcv(Container c, PickController p){
            yield return new WaitForEndOfFrame();
            c.Receive(p);
        }

        /// <summary>
        /// Mirrors HandleLeftHandRecived with the opposite tilt, +30 degrees, and the opposite x
        /// shift, 0.2.
        /// </summary>
        private void HandleRightHandRecived(PickController Obj) {
            if(Obj.GetComponent<CharController>() != null){
                if(CharType != CharacterType.MOM) {
                    RightHand.container.Discard(Obj);
                    Obj.onFreezeLayer = false;
                    Obj.SetSpritesSortingOrders();
                    Obj.transform.rotation = Quaternion.identity;
                }else{
                    Obj.transform.rotation = Quaternion.Euler(new Vector3(0,0,30)); 
                    Obj.transform.Translate(0.2f,0.5f,0);
                }
            }
        }

        private void HandleRightHandRemoved(PickController Obj) {
            //reset rotation of the item removed from right hand
            Obj.transform.rotation = Quaternion.Euler(Vector3.zero);
        }

        /// <summary>
        /// Worn items take the container's rotation through a local identity rotation; on removal,
        /// the world rotation is reset instead. Hat, neck, outfit and accessories follow the same
        /// pattern.
        /// </summary>
        private void HandleGlasessRecived(PickController Obj) {
            Obj.transform.localRotation = Quaternion.identity;
        }

        private void HandleGlasessRemoved(PickController Obj) {
            Obj.transform.rotation = Quaternion.identity;
        }

        private void HandleHatRecived(PickController Obj) {
            // The hat is the only worn item that plays a sound when put on, at full volume.
            SoundManager.Instance.Play(SoundManager.SoundType.Effect, "Put on Hat", 1f);
            Obj.transform.localRotation = Quaternion.identity;
        }

        private void HandleHatRemoved(PickController Obj) {
            Obj.transform.rotation = Quaternion.identity;
        }
        /// <summary>
        /// Subscribed in Start for non-dummies, but does nothing when an object is received or
        /// removed.
        /// </summary>
        private void HandleMouthRecived(PickController Obj) {
        }

        private void HandleMouthRemoved(PickController Obj) {
        }

        private void HandleNeckRecived(PickController Obj) {
            Obj.transform.localRotation = Quaternion.identity;
        }

        private void HandleNeckRemoved(PickController Obj) {
            Obj.transform.rotation = Quaternion.identity;
        }

        private void HandleOutfitRecived(PickController Obj) {
            Obj.transform.localRotation = Quaternion.identity;
        }

        /// <summary>
        /// Unlike the other removal handlers, this one leaves the removed item's rotation
        /// unchanged.
        /// </summary>
        private void HandleOutfitRemoved(PickController Obj) {
        }

        private void HandleAccesoriesRecived(PickController Obj) {
            Obj.transform.localRotation = Quaternion.identity;
        }

        private void HandleAccesoriesRemoved(PickController Obj) {
            Obj.transform.rotation = Quaternion.identity;
        }

        private void HandleCurrentClothesRecived(PickController Obj) {
            
        }

        private void HandleCurrentClothesRemoved(PickController Obj) {
            
        }


        /// <summary>
        /// Will check to see what is the container the character is in and change Stance depending on that
        /// </summary>
        /******************************************************************************************
        * @Parameters:
        * 
        *      No Parameters
        *      
        * @Functions by Scale:
        * 
        *      ChangeStance()            - It triggers the function
        * 
        ******************************************************************************************/
        private void RefreshStance() {
            // Called once in Start for non-dummies. A character with no Container parent stands. A
            // SleepingArea parent makes it sleep. Any other container leaves the stance as set in
            // the Inspector.
            Container p = null;
            if(transform.parent != null) p = transform.parent.GetComponent<Container>();
            if(p != null) {
                // The seat is used only when it takes one object and has no child but this
                // character; otherwise the stance is left unchanged.
                if(p.tagName == TagName.SittingArea && p.AcceptMultipleObj == false && p.transform.childCount == 1) {
                    ChangeStance(CharController.StanceTypes.SITTING);
                } else if(p.tagName == TagName.SleepingArea){
                    ChangeStance(CharController.StanceTypes.SLEEPING);
                }
            } else {
                ChangeStance(CharController.StanceTypes.STANDING);
            }
        }

        /// <summary>
        /// Returns early when the stance is already current, so repeated calls during a drag cost
        /// nothing. Both hands are activated first so that leaving SLEEPING shows them again;
        /// SLEEPING then hides them. For example, STANDING to SLEEPING moves the feet to
        /// sleepOffset's x and y, hides both hands and rotates 90 degrees.
        /// </summary>
        public void ChangeStance(StanceTypes ChangeTo) {
            if(CurrentStance == ChangeTo) return;
            CurrentStance = ChangeTo;

            Sprite SpriteToChangeTo = null;
            LeftHand.container.gameObject.SetActive(true);
            RightHand.container.gameObject.SetActive(true);

            switch(ChangeTo) {
                case StanceTypes.STANDING:
                    LeftHand.container.transform.localPosition = LeftHand.defaultPos;
                    RightHand.container.transform.localPosition = RightHand.defaultPos;
                    Feet.container.transform.localPosition = Feet.defaultPos;
                    SpriteToChangeTo = Standing;
                    transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
                    break;
                case StanceTypes.SITTING:
                // Babies keep their hand and feet positions when sitting; only the sprite and
                // rotation change.
                if(CharType != CharacterType.BABYBOY && CharType != CharacterType.BABAYGIRL){
                    LeftHand.container.transform.localPosition = new Vector3(LeftHand.sitOffset.x, LeftHand.sitOffset.y, LeftHand.container.transform.localPosition.z);
                    RightHand.container.transform.localPosition = new Vector3(RightHand.sitOffset.x, RightHand.sitOffset.y, RightHand.container.transform.localPosition.z);
                    Feet.container.transform.localPosition = new Vector3(Feet.sitOffset.x, Feet.sitOffset.y, Feet.container.transform.localPosition.z);
                }
                SpriteToChangeTo = Sitting;
                    transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
                
                    break;
                case StanceTypes.SLEEPING:
                    Feet.container.transform.localPosition = new Vector3(Feet.sleepOffset.x, Feet.sleepOffset.y, Feet.container.transform.localPosition.z);
                    LeftHand.container.gameObject.SetActive(false);
                    RightHand.container.gameObject.SetActive(false);
                    SpriteToChangeTo = Sleeping;
                    transform.rotation = Quaternion.Euler(new Vector3(0, 0, 90));
                    break;
            }

            // The sprite is set before RecalculateBounds so the bounds follow the new sprite;
            // listeners are notified last, after clothing and bounds are updated.
            pc.MainSprite.sprite = SpriteToChangeTo;
            clothing.StanceChanged();
            pc.RecalculateBounds();

            if(OnChangeState != null)
                OnChangeState(ChangeTo);
        }

        /// <summary>
        /// Invoked at the end of every ChangeStance call that actually changes the stance, with the
        /// new stance.
        /// </summary>
        public System.Action<StanceTypes> OnChangeState;
    }
}
