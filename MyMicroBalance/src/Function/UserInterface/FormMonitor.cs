/*
 * Tracks the application's main form and its open child forms in one shared instance. Callers use
 * it to disable them all while something runs, re-enable them afterwards, reuse an open child
 * instead of opening a second, close them all, or refresh their language. Re-enabling is deferred
 * per form: a form that still owns a visible modal dialog stays disabled, is remembered in
 * pendingModalEnable, and is enabled when that dialog's FormClosed handler runs. Child lookups
 * prune forms that are no longer visible as they go.
 */
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MyMicroBalance.UserInterface
{
    class FormMonitor
    {
        private static readonly Object _syncRoot = new Object();
        /// <summary>
        /// Together with the lock in getInstance this gives lazy creation: the lock is taken only
        /// while no instance exists, and the second check inside it keeps two threads from each
        /// creating one.
        /// </summary>
        private static volatile FormMonitor _instance;

        private MyMicroBalance.Function.Error.ExceptionHandler exceptionHandler;
        private Form mainForm;
        private List<Form> childFormList = new List<Form>();

        /// <summary>
        /// Owners whose enabling waits for a modal dialog to close; a HashSet holds each owner once
        /// however often enabling is requested.
        /// </summary>
        private readonly HashSet<Form> pendingModalEnable = new HashSet<Form>();

        public FormMonitor()
        {
            this.exceptionHandler = MyMicroBalance.Function.Error.ExceptionHandler.getInstance();
        }

        public static FormMonitor getInstance()
        {
            if (_instance == null)
            {
                lock (_syncRoot)
                {
                    if (_instance == null)
                    {
                        _instance = new FormMonitor();
                    }
                }
            }

            return _instance;
        }

        public List<Form> ChildFormList 
        {
            get { return childFormList; }
            set { childFormList = value; }
        }

        public void setMainForm(Form mainForm)
        {
            this.mainForm = mainForm;
        }

        public Form getMainForm()
        {
            return this.mainForm;
        }

        public void addChildForm(Form form)
        {
            if (!this.childFormList.Contains(form))
            {
                this.childFormList.Add(form);
            }
        }

        /// <summary>
        /// Disables the main form first, then every non-null child, and returns true on success. It
        /// returns false if anything throws, for example when setMainForm hasn't been called and
        /// mainForm is null, in which case no child is disabled.
        /// </summary>
        public bool disableAllForms()
        {
            bool isDisabled = false;

            try
            {
                this.mainForm.Enabled = false;
                foreach (Form childForm in this.childFormList)
                {
                    if(childForm != null)
                    {
                        childForm.Enabled = false;
                    }
                }

                isDisabled = true;
            }
            catch (Exception exc)
            {
                this.exceptionHandler.logException("An error occured when disableAllForms(): " + exc.ToString());
            }

            return isDisabled;
        }

        /// <summary>
        /// Each form goes through enableWhenAvailable, so a form blocked by its own modal dialog is
        /// skipped now and enabled later; the method still returns true in that case.
        /// </summary>
        public bool enableAllForms()
        {
            bool isEnabled = false;

            try
            {
                enableWhenAvailable(mainForm, null);

                foreach (Form childForm in this.childFormList)
                    enableWhenAvailable(childForm, null);

                isEnabled = true;
            }
            catch (Exception exc)
            {
                this.exceptionHandler.logException("An error occured when enableAllForms(): " + exc.ToString());
            }

            return isEnabled;
        }

        /// <summary>
        /// A null or disposed owner is dropped and left alone. Otherwise a visible modal form in
        /// Application.OpenForms owned by this owner, other than the one now closing, defers the
        /// enable: the owner is recorded and the modal's FormClosed is hooked. Removing before
        /// adding the handler keeps a single subscription when several owners or repeated calls
        /// reach the same modal.
        /// </summary>
        private void enableWhenAvailable(Form owner, Form closing)
        {
            if (owner == null || owner.IsDisposed)
            {
                pendingModalEnable.Remove(owner);
                return;
            }

            foreach (Form f in Application.OpenForms)
            {
                if (!ReferenceEquals(f, closing) && f.Visible && f.Modal && ReferenceEquals(f.Owner, owner))
                {
                    pendingModalEnable.Add(owner);

                    f.FormClosed -= modal_FormClosed;
                    f.FormClosed += modal_FormClosed;
                    return;
                }
            }

            pendingModalEnable.Remove(owner);
            owner.Enabled = true;
        }

        /// <summary>
        /// Unhooks itself, then retries every pending owner. The set is copied first because
        /// enableWhenAvailable removes from it during the loop. The closing form is passed along so
        /// it isn't taken for a still-open blocker.
        /// </summary>
        private void modal_FormClosed(object sender, FormClosedEventArgs e)
        {
            Form closingModal = (Form)sender;
            closingModal.FormClosed -= modal_FormClosed;

            foreach (Form owner in new List<Form>(pendingModalEnable))
                enableWhenAvailable(owner, closingModal);
        }

        /// <summary>
        /// The form is dropped from tracking before it is closed, and a form that isn't tracked is
        /// still closed.
        /// </summary>
        public void closeChildForm(Form form)
        {
            try
            {
                if (this.childFormList.Contains(form))
                {
                    this.childFormList.Remove(form);
                }

                if (form != null)
                {
                    form.Close();
                }
            }
            catch (Exception exc)
            {
                this.exceptionHandler.logException("An error occured when trying to close a form: " + exc.ToString());
            }
        }

        /// <summary>
        /// Contains and IndexOf use Equals, so the tracked item found is the first one equal to the
        /// argument. A tracked form that is no longer visible counts as gone and is removed, so a
        /// hidden but undisposed form is reported as absent.
        /// </summary>
        public bool containsChildForm(Form form)
        {
            bool isContained = this.childFormList.Contains(form);

            if (isContained)
            {
                Form testForm = this.childFormList[this.childFormList.IndexOf(form)]; 
                if (testForm == null || !testForm.Visible)
                {
                    isContained = false;
                    this.childFormList.Remove(testForm);
                }
            }

            return isContained;
        }

        /// <summary>
        /// Returns the tracked form only while it is visible. An invisible one is removed and null
        /// is returned, as it is for any form that isn't tracked.
        /// </summary>
        public Form getChildForm(Form form)
        {
            Form openedForm = null;

            try
            {
                bool isContained = this.childFormList.Contains(form);

                if (isContained)
                {
                    openedForm = this.childFormList[this.childFormList.IndexOf(form)];

                    if (openedForm == null || !openedForm.Visible)
                    {
                        this.childFormList.Remove(openedForm);
                        openedForm = null;
                    }
                }
            }
            catch (Exception exc)
            {
                this.exceptionHandler.logException("An error occured when getChildForm(): " + exc.ToString());
            }

            return openedForm;
        }

        /// <summary>
        /// Returns true only when the form is tracked and visible, in which case it is focused; a
        /// tracked but hidden form is removed and false is returned.
        /// </summary>
        public Boolean showChildFormIfExsist(Form form)
        {
            Boolean isShowen = false;

            try
            {
                isShowen = this.childFormList.Contains(form);

                if (isShowen)
                {
                    Form openedForm = this.childFormList[this.childFormList.IndexOf(form)];
                    if (openedForm != null && !openedForm.Visible)
                    {
                        this.childFormList.Remove(openedForm);
                        isShowen = false;
                    }
                    else if (openedForm != null && openedForm.Visible)
                    {
                        openedForm.Focus();
                    }
                    else
                    {
                        isShowen = false;
                    }
                }
            }
            catch (Exception exc)
            {
                this.exceptionHandler.logException("An error occured when trying to show form if it exists: " + exc.ToString());
            }

            return isShowen;
        }

        /// <summary>
        /// Unlike the other members, exceptions here are not caught and reach the caller.
        /// </summary>
        public void focusChildForm(Form form)
        {
            form.Focus();
        }


        /// <summary>
        /// Closes each non-null child, then replaces the list with a new empty one. If a Close
        /// throws, the catch logs it and the list keeps all its entries.
        /// </summary>
        public void closesAllChildForms()
        {
            try
            {
                foreach (Form childForm in this.childFormList)
                {
                    if (childForm != null)
                    {
                        childForm.Close();
                    }
                }

                this.childFormList = new List<Form>();
            }
            catch (Exception exc)
            {
                this.exceptionHandler.logException("An error occured when trying to close all forms: " + exc.ToString());
            }
        }

        /// <summary>
        /// An index loop lets hidden children be removed during the pass, and i-- keeps the form
        /// that shifted into the removed slot from being skipped. Visible MyMicroBalanceForm
        /// children get their control texts reapplied, while null entries are left in place.
        /// </summary>
        public void refreshAllFormsLanguage()
        {
            try
            {
                for (int i = 0; i < childFormList.Count; i++)
                {
                    Form childForm = childFormList[i];
                    if (childForm != null && !childForm.Visible)
                    {
                        childFormList.Remove(childForm);
                        i--;
                    }
                    else if (childForm is MyMicroBalance.UserInterface.MyMicroBalanceForm)
                    {
                        ((MyMicroBalance.UserInterface.MyMicroBalanceForm)childForm).setLanguageToControls();
                    }
                }
            }
            catch (Exception exc)
            {
                this.exceptionHandler.logException("An error occured when refreshing all forms language: " + exc.ToString());
            }
        }

        /// <summary>
        /// A null form counts as not visible.
        /// </summary>
        public bool isFormVisible(Form form)
        {
            bool isVisible = false;

            try
            {
                if (form != null && form.Visible)
                {
                    isVisible = true;
                }
            }
            catch (Exception exc)
            {
                this.exceptionHandler.logException("An error occured when trying to check if form is showen: " + exc.ToString());
            }

            return isVisible;
        }

        /// <summary>
        /// Goes through the list in order, and each call lifts its form above the ones handled
        /// before it.
        /// </summary>
        public void bringVisibleChildsToFront()
        {
            try
            {
                foreach (Form childForm in this.ChildFormList)
                {
                    if (childForm != null && childForm.Visible)
                    {
                        childForm.BringToFront();
                    }
                }
            }
            catch (Exception exc)
            {
                this.exceptionHandler.logException("An error occured when bringVisibleChildsToFron(): " + exc.ToString());
            }
        }

    }
}
