/*
 * Keeps a registry of scene controls in two lists, one for audio controls and one for all others,
 * and passes lifecycle, visibility, language, layer and per-frame calls on to them, always
 * handling the audio list first. Lookups go by Guid id: the id-based helpers search the audio
 * list, then the other list, and return the first match, and adding skips an id that is already
 * present. Deleting takes a control out of its list before destroying it. One edit-mode selection
 * is shared by these methods; it is stored only while Settings.Mode is the editor mode, and it is
 * cleared when its control is deleted or when Select finds no control with the id.
 */
using WelviDor.Data.Properties;
using Polyglot;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace WelviDor.ControlSystem
{
    public class ControlManager
    {
        /// <summary>
        /// Audio controls only. They are kept apart so that audio is handled before every other
        /// control in each broadcast and search.
        /// </summary>
        private readonly List<AudioControl> audios = new List<AudioControl>();
        /// <summary>
        /// Every non-audio control, in the order it was added. Ids are unique within the list
        /// because AddTo skips repeats.
        /// </summary>
        private readonly List<ObjectControl> controls = new List<ObjectControl>();
        /// <summary>
        /// Backing field for selectedInEditMode; it is only written through that property's setter.
        /// </summary>
        private ObjectControl m_selectedInEditMode = null;

        public int audioCount => audios.Count;
        public int controlCount => controls.Count;
        public ObjectControl selectedInEditMode
        {
            get => m_selectedInEditMode;
            // Null always clears the selection. A non-null value is stored only in editor mode; in
            // any other mode the earlier selection stays as it was.
            private set
            {
                if (!value) m_selectedInEditMode = null;
                else if (Settings.Mode == TadaMode.Editor) m_selectedInEditMode = value;
            }
        }

        /// <summary>
        /// Puts the control into the list that matches its runtime type. Audio controls never
        /// become the selection through this path.
        /// </summary>
        public void Add(ObjectControl control)
        {
            if (!control) return;

            if (control is AudioControl ac)
            {
                AddTo(audios, ac);
            }
            else
            {
                AddTo(controls, control);
                // This runs even when AddTo skipped the control as a duplicate id, so re-adding an
                // existing id still makes the passed instance the selection in editor mode.
                selectedInEditMode = control;
            }
        }

        /// <summary>
        /// Matches by id, not by reference, so a different instance with the same id counts as
        /// present.
        /// </summary>
        public bool Contains(ObjectControl control)
        {
            if (!control) return false;
            if (audios.Exists(x => x.id == control.id)) return true;
            else if (controls.Exists(x => x.id == control.id)) return true; 
            else return false;
        }

        /// <summary>
        /// Returns true as soon as any control reports that it uses the asset; each control decides
        /// this for itself.
        /// </summary>
        public bool IsUsingAsset(Guid id)
        {
            for (int i = 0; i < audios.Count; i++)
            {
                if (audios[i].IsUsingAsset(id)) return true;
            }

            for (int i = 0; i < controls.Count; i++)
            {
                if (controls[i].IsUsingAsset(id)) return true;
            }

            return false;
        }
        
        /// <summary>
        /// The selection is cleared first if it has this id, even when neither list holds the id.
        /// The audio list is tried first, and the other list is tried only when nothing was removed
        /// from it.
        /// </summary>
        public bool Delete(Guid id)
        {
            if (selectedInEditMode)
            {
                if (selectedInEditMode.id == id) selectedInEditMode = null;
            }

            if (DeleteFrom(audios, id)) return true;
            else return DeleteFrom(controls, id); 
        }

        public void ForceSetAllProperties()
        {
            for (int i = 0; i < audios.Count; i++)
            {
                audios[i].ForceSetProperties();
            }

            for (int i = 0; i < controls.Count; i++)
            {
                controls[i].ForceSetProperties();
            }
        }

        public void Clean()
        {
            for (int i = 0; i < audios.Count; i++)
            {
                audios[i].Clean();
            }

            for (int i = 0; i < controls.Count; i++)
            {
                controls[i].Clean();
            }
        }

        /// <summary>
        /// Looks the control up by id and initializes it without a camera; an unknown id does
        /// nothing. Deinitialize, Run and Stop below follow the same pattern.
        /// </summary>
        public void Initialize(Guid id)
        {
            var control = Get(id);

            if (control)
            {
                control.Initialize(null);
            }
        }

        public void Deinitialize(Guid id)
        {
            var control = Get(id);

            if (control)
            {
                control.Deinitialize();
            }
        }

        public void Run(Guid id)
        {
            var control = Get(id);

            if (control)
            {
                control.Run();
            }
        }

        public void Stop(Guid id)
        {
            var control = Get(id);

            if (control)
            {
                control.Stop();
            }
        }

        /// <summary>
        /// Unlike Initialize(Guid), this passes the given camera to every control.
        /// </summary>
        public void InitializeAll(Camera camera)
        {
            for (int i = 0; i < audios.Count; i++)
            {
                audios[i].Initialize(camera);
            }

            for (int i = 0; i < controls.Count; i++)
            {
                controls[i].Initialize(camera);
            }
        }

        public void DeinitializeAll()
        {
            for (int i = 0; i < audios.Count; i++)
            {
                audios[i].Deinitialize();
            }

            for (int i = 0; i < controls.Count; i++)
            {
                controls[i].Deinitialize();
            }
        }

        public void ShowAll()
        {
            for (int i = 0; i < audios.Count; i++)
            {
                audios[i].Show(true);
            }

            for (int i = 0; i < controls.Count; i++)
            {
                controls[i].Show(true);
            }
        }

        public void HideAll()
        {
            for (int i = 0; i < audios.Count; i++)
            {
                audios[i].Hide();
            }

            for (int i = 0; i < controls.Count; i++)
            {
                controls[i].Hide();
            }
        }
      
        /// <summary>
        /// Searches the audio list first. An id found in neither list clears the selection; outside
        /// editor mode, a found control leaves the selection unchanged.
        /// </summary>
        public void Select(Guid id)
        {
            int index = audios.FindIndex(x => x.id == id);
            if (index < 0)
            {
                index = controls.FindIndex(x => x.id == id);
                if (index < 0) selectedInEditMode = null;
                else selectedInEditMode = controls[index];
            }
            else
            {
                selectedInEditMode = audios[index]; 
            }
        }

        /// <summary>
        /// 타겟 이미지에 해당하는 오디오를 반화한다.
        /// 이미지 패널 미리 보기 등에서 사용.
        /// </summary>
        /// <param name="targetId"></param>
        /// <returns></returns>
        public Control GetAudioByTarget(Guid targetId)
        {
            // A linear scan in list order, so when several audios share one target, the one added
            // earliest is returned; null when none matches.
            for (int i = 0; i < audios.Count; i++)
            {
                if (audios[i].audioProperties.targetId == targetId) return audios[i];
            }
            return null;
        }

        /// <summary>
        /// Returns the first control with this id, searching the audio list first, or null if there
        /// is none.
        /// </summary>
        public Control Get(Guid id)
        {
            Control c = GetFrom(audios, id);
            if (!c) c = GetFrom(controls, id);

            return c;
        }

        public T Get<T>(Guid id) where T : ObjectControl
        {
            // A match of the wrong type becomes null through as, so the other list is still
            // searched. For example, Get<ImageControl> for an id held only by an audio control
            // returns null after both searches.
            T c = GetFrom(audios, id) as T;
            if (!c) c = GetFrom(controls, id) as T;

            return c;
        }

        /// <summary>
        /// Collects every control assignable to T: audio controls first, then the others, each in
        /// list order. The result is an empty list when nothing matches.
        /// </summary>
        public List<T> GetMany<T>() where T : ObjectControl
        {
            var result = new List<T>();
            foreach (var c in audios)
            {
                if (c is T) result.Add(c as T);
            }

            foreach (var c in controls)
            {
                if (c is T) result.Add(c as T);
            }

            return result;
        }

        /// <summary>
        /// When T is exactly AudioControl, the whole audio list is counted. For any other T only
        /// the non-audio list is scanned, so audio controls never add to the count even when they
        /// are a T.
        /// </summary>
        public int Count<T>() where T : ObjectControl
        {
            if (typeof(T) == typeof(AudioControl))
            {
                return audios.Count;
            }
            else
            {
                int count = 0;
              
                for (int i = 0; i < controls.Count; i++)
                {
                    if (controls[i] is T)
                    {
                        count++;
                    }
                }

                return count;
            }
        }

        /// <summary>
        /// Counts non-audio controls that are TEqual but not TNot; for example,
        /// Count&lt;TextControl, TextInputControl&gt;() counts text controls that are not text
        /// inputs. When TEqual is exactly AudioControl, the audio count is returned and TNot is
        /// ignored.
        /// </summary>
        public int Count<TEqual, TNot>() where TEqual : ObjectControl where TNot : TEqual
        {
            if (typeof(TEqual) == typeof(AudioControl))
            {
                return audios.Count;
            }
            else
            {
                int count = 0;

                for (int i = 0; i < controls.Count; i++)
                {
                    if (controls[i] is TEqual && !(controls[i] is TNot))
                    {
                        count++;
                    }
                }

                return count;
            }
        }

        public void RunAll()
        {
            for (int i = 0; i < audios.Count; i++)
            {
                audios[i].Run();
            }

            for (int i = 0; i < controls.Count; i++)
            {
                controls[i].Run();
            }
        }

        public void StopAll()
        {
            for (int i = 0; i < audios.Count; i++)
            {
                audios[i].Stop();
            }

            for (int i = 0; i < controls.Count; i++)
            {
                controls[i].Stop();
            }
        }

        /// <summary>
        /// Asks each control to resolve the id itself and returns the first non-null result, audio
        /// controls first. The result can be any object a control returns.
        /// </summary>
        public object Find(Guid id)
        {
            return FindFrom(audios, id) 
                ?? FindFrom(controls, id);
        }

        /// <summary>
        /// 에디터 전용.
        /// </summary>
        public void ForceResetAll()
        {
            ForceReset(audios);
            ForceReset(controls);
        }

        public void CopyAudios(List<AudioProperties> dest, bool defaultNull = false)
        {
            CopyList(audios, dest, defaultNull);
        }

        public void CopyControls(List<ObjectProperties> dest, bool defaultNull = false)
        {
            CopyList(controls, dest, defaultNull);
        }

        /// <summary>
        /// Clears the list it is given and fills it with each control's properties in list order. A
        /// properties object that is not a T is added as null, so positions stay aligned with the
        /// controls.
        /// </summary>
        private void CopyList<U, T>(List<U> src, List<T> dest, bool defaultNull = false) where U : ObjectControl where T : ObjectProperties
        {
            if (src.Count <= 0)
            {
                if (defaultNull) dest = null;
                else if (dest == null) dest = new List<T>();
                else dest.Clear();
                return;
            }

            if (dest != null) dest.Clear();
            else dest = new List<T>();

            for (int i = 0; i < src.Count; i++)
            {
                dest.Add(src[i].properties as T);
            }
        }

        public void CopyTo<T>(List<T> dest, bool defaultNull = false) where T : ObjectProperties
        {
            // With both lists empty nothing is searched. If just one is empty, the code goes on.
            if (audios.Count <= 0 && controls.Count <= 0)
            {
                if (defaultNull) dest = null;
                else if (dest == null) dest = new List<T>();
                else dest.Clear();
                return;
            }

            if (dest != null) dest.Clear();
            else dest = new List<T>();

            // Audio controls are read only when T is exactly AudioProperties; any other T reads
            // the non-audio list. The pattern match skips properties that are not a T.
            if (typeof(T) == typeof(AudioProperties))
            {
                for (int i = 0; i < audios.Count; i++)
                {
                    if (audios[i].properties is T p) dest.Add(p);
                }
            }
            else
            {
                for (int i = 0; i < controls.Count; i++)
                {
                    if (controls[i].properties is T p) dest.Add(p);
                }
            }
        }

        public void DestroyUnneededComponents()
        {
            for (int i = 0; i < audios.Count; i++)
            {
                audios[i].DestroyUnneededComponents();
            }

            for (int i = 0; i < controls.Count; i++)
            {
                controls[i].DestroyUnneededComponents();
            }
        }

        public void UpdateLanguageList(List<string> languages)
        {
            for (int i = 0; i < audios.Count; i++)
            {
                audios[i].UpdateLanguageList(languages);
            }

            for (int i = 0; i < controls.Count; i++)
            {
                controls[i].UpdateLanguageList(languages);
            }
        }

        public void ChangeLanguage(string language, string defaultLanguage)
        {
            for (int i = 0; i < audios.Count; i++)
            {
                audios[i].ChangeLanguage(language, defaultLanguage);
            }

            for (int i = 0; i < controls.Count; i++)
            {
                controls[i].ChangeLanguage(language, defaultLanguage);
            }
        }

        /// <summary>
        /// Each count is read once before its loop, so controls appended during the pass are first
        /// updated on the next call. FixedUpdate below does the same.
        /// </summary>
        public void Update()
        {
            var count = audios.Count;
            for (int i = 0; i < count; i++)
            {
                audios[i].DoUpdate();
            }

            count = controls.Count;
            for (int i = 0; i < count; i++)
            {
                controls[i].DoUpdate();
            }
        }

        public void FixedUpdate()
        {
            var count = audios.Count;
            for (int i = 0; i < count; i++)
            {
                audios[i].DoFixedUpdate();
            }

            count = controls.Count;
            for (int i = 0; i < count; i++)
            {
                controls[i].DoFixedUpdate();
            }
        }

        public void SetLayer(int layer)
        {
            for (int i = 0; i < audios.Count; i++)
            {
                audios[i].SetLayer(layer);
            }

            for (int i = 0; i < controls.Count; i++)
            {
                controls[i].SetLayer(layer);
            }
        }

        /// <summary>
        /// Silently ignores a control whose id is already in the list.
        /// </summary>
        private void AddTo<T>(List<T> list, T control) where T : ObjectControl
        {
            if (list.Exists(x => x.id == control.id)) return;
            list.Add(control);
        }

        /// <summary>
        /// Copies the list, leaving out null entries.
        /// </summary>
        private List<T> GetManyFrom<T>(List<T> list) where T : ObjectControl
        {
            var result = new List<T>();
         
                for (int i = 0; i < list.Count; i++)
                {
                    var c = list[i];
                    if (c != null) result.Add(c);
                }
        

            return result;
        }

        /// <summary>
        /// Returns the first element with the id, or null when there is none.
        /// </summary>
        private Control GetFrom<T>(List<T> list, Guid id) where T : ObjectControl
        {
            int index = list.FindIndex(x => x.id == id);

            if (index >= 0)
            {
                return list[index];
            }

            return null;
        }

        /// <summary>
        /// Returns whether a control with the id was found. The control is taken out of the list
        /// before Destroy runs, so the manager can no longer reach it during its destruction.
        /// </summary>
        private bool DeleteFrom<T>(List<T> list, Guid id) where T : ObjectControl
        {
            if (list.Count <= 0) return false;
            int index = list.FindIndex(x => x.id == id);

            if (index < 0)
            {
                return false;
            }
            else
            {
                var control = list[index];
                list.RemoveAt(index);          
                control.Destroy();
                return true;
            }
        }

        private object FindFrom<T>(List<T> list, Guid id) where T : ObjectControl
        {
            for (int i = 0; i < list.Count; i++)
            {
                var o = list[i].Find(id);
                if (o != null) return o;
            }
            return null;
        }

        /// <summary>
        /// Resets each control in one list to its edit-mode state.
        /// </summary>
        private void ForceReset<T>(List<T> list) where T : ObjectControl
        {
            for (int i = 0; i < list.Count; i++)
            {
                list[i].ResetInEditMode();
            }
        }
    }
}
