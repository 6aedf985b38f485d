/*
 * Provides a lookup screen for correspondence process setups: a page class that declares the
 * screen's controls, and an applet that opens it, fills it and answers its events. Each InitView
 * overload opens the page either as a modal window or in a tab, and records the mode plus any
 * preset key, type or name in view state. InitialLoad then reads that state to set the select
 * button and tab title, fills the type drop-down, and runs the first search. A search turns the
 * name box and the saved type into filter operatives, loads matching setups into a pager, and adds
 * display columns row by row before handing the data to the grid. Add, edit, delete, clear,
 * type-change and double-click handlers all finish by searching again or, in modal mode, by
 * closing with the chosen key.
 */
namespace Welririx.Core.Correspondence
{
	using System;
	using System.Collections;
	using Welririx.Core.Business;
	using Welririx.Core.ServerApplication;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Events;

	/// <summary>
	/// Summary description for CorrespondenceSetupLookup.
	/// </summary>
	public class CorrespondenceSetupLookup : Welririx.UI.Web.Controls.Page
	{
		/// <summary>
		/// Group area.
		/// </summary>
		protected Welririx.UI.Web.Controls.GroupArea gaCorrespondenceSetup;
		/// <summary>
		/// Edit box name.
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox ebName;
		/// <summary>
		/// Grid correspondence setup.
		/// </summary>
		protected Welririx.UI.Web.Controls.Grid gdCorrespondenceSetup;
		/// <summary>
		/// Grid column process setup key.
		/// </summary>
		protected Welririx.UI.Web.Controls.GridColumn CORRPROCCESSSETUPKEY;
		/// <summary>
		/// Grid column name.
		/// </summary>
		protected Welririx.UI.Web.Controls.GridColumn gcName;
		/// <summary>
		/// Grid column description.
		/// </summary>
		protected Welririx.UI.Web.Controls.GridColumn gcDescription;
		/// <summary>
		/// Navigation bar correspondence setup.
		/// </summary>
		protected Welririx.UI.Web.Controls.NavigationBar navCorrespondenceSetup;
		/// <summary>
		/// Button search.
		/// </summary>
		protected Welririx.UI.Web.Controls.Button btnSearch;
		/// <summary>
		/// Button select.
		/// </summary>
		protected Welririx.UI.Web.Controls.Button btnSelect;
		/// <summary>
		/// Button spacer.
		/// </summary>
		protected Welririx.UI.Web.Controls.Button btnSpacer;
		/// <summary>
		/// Button close.
		/// </summary>
		protected Welririx.UI.Web.Controls.Button btnClose;

		/// <summary>
		///		Page Load event.
		/// </summary>
		protected void Page_Load(object sender, System.EventArgs e)
		{		
		}
	}

	/// <summary>
	/// CorrespondenceSetup Lookup Applet.
	/// </summary>
	public class CorrespondenceSetupLookupApplet : ChildVisualApplet
	{
		#region Constants

		// Applet moniker and file names
		private const string m_CORRESPONDENCEPROCESSSETUP						= "CorrespondenceProcessSetup";
		/// <summary>
		/// Appended to PagePath by PageUrl, so every InitView overload opens the same page.
		/// </summary>
		private const string m_PAGEURL											= "/CorrespondenceSetupLookup.aspx";
		/// <summary>
		/// Product family passed with every filter operative built in OnSearchCorrespondenceSetups.
		/// </summary>
		private const string m_sProductFamily									= "Core.Correspondence";

		// Component monikers
		private const string m_CORRESPONDENCEPROCESSSETUPMoniker				= "Welririx.Core.Correspondence.CorrespondenceProcessSetup";
		/// <summary>
		/// Creates the collection component that runs the filtered load into a pager.
		/// </summary>
		private const string m_CORRESPONDENCEPROCESSSETUPSMoniker				= "Welririx.Core.Correspondence.CorrespondenceProcessSetupCollection";

		/// <summary>
		/// Child applet used both to add a setup (called with no key) and to edit one (called with
		/// the setup key).
		/// </summary>
		private const string m_CORRESPONDENCEPROCESSSETUPAPPLETMoniker			= "Welririx.Core.Correspondence.CorrespondenceSetupApplet";
        private const string m_CORRESPONDENCEIMAGEAPPLETMoniker                 = "Welririx.Core.Correspondence.CorrespondenceImageApplet";

		// UI Controls
		private const string m_NAMEEditBox										= "ebName";
		/// <summary>
		/// Defined alongside the other control names but not read by any method here.
		/// </summary>
		private const string m_DESCRIPTIONEditBox								= "ebDescription";
		private const string m_TYPEDropdownBox									= "ddbType";
		private const string m_CORRESPONDENCEPROCESSSETUPGrid					= "gdCorrespondenceSetup";
		/// <summary>
		/// Looked up by InitialLoad, which shows or hides this button according to the modal flag.
		/// </summary>
		private const string m_SELECTButton										= "btnSelect";

		// State values
		private const string m_SVOpenModal										= "OpenModal";
		/// <summary>
		/// Holds the key a caller preselected, or the key a child applet returned while the grid
		/// refreshes.
		/// </summary>
		private const string m_SVCorrespondenceSetupKey							= "CorrespondenceSetup";
		/// <summary>
		/// Holds the type table loaded for the drop-down after it is filled.
		/// </summary>
		private const string m_SVCORRSETUPTYPETable								= "CorrespondenceSetupType";
		/// <summary>
		/// Selected type id that the search filters on; 0 or less means no type filter.
		/// </summary>
		private const string m_SVCORRSETUPTYPEId								= "CorrespondenceSetupTypeId";
		/// <summary>
		/// Name a caller passed in; FillProcessTypeDropDownAndSetupName copies it into the name
		/// edit box.
		/// </summary>
		private const string m_SVCORRSETUPNAME									= "CorrespondenceSetupName";
		
		// Navigation settings
		private const int	m_CORRESPONDENCEPROCESSSETUPLOOKUPWINDOWWidth		= 790;
		private const int	m_CORRESPONDENCEPROCESSSETUPLOOKUPWINDOWHeight		= 425;
		/// <summary>
		/// Key of the localized string used both for the modal window title and for the tab title.
		/// </summary>
		private const string m_CORRESPONDENCEPROCESSSETUPLOOKUPPAGETitle		= "PageTitle";
		#endregion Constants

		/// <summary>
		/// Page address built from the framework's PagePath plus this lookup's page name.
		/// </summary>
		protected override string PageUrl
		{
			get
			{
				return PagePath + m_PAGEURL;
			}
		}

		#region Constructors

		public CorrespondenceSetupLookupApplet(): base()
		{
		}
		#endregion Constructors

		#region Public Methods
		/// <summary>
		/// Creates one setup component and registers it in CompList under
		/// m_CORRESPONDENCEPROCESSSETUP. PopulateCorrespondenceSetup fetches that same instance and
		/// reloads it for each grid row, so this registration has to happen first. If the base
		/// defaults fail, or the component cannot be created as ICorrespondenceProcessSetup,
		/// nothing is registered.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result res = Result.Success;

			res += base.SetDefaultValues();
			if (res.IsSuccess)
			{
				ICorrespondenceProcessSetup csDefaultComp = NewComponent(m_CORRESPONDENCEPROCESSSETUPMoniker, CurrentUser)
					as ICorrespondenceProcessSetup;

				if (csDefaultComp != null)
				{
					CompList.Add(csDefaultComp, m_CORRESPONDENCEPROCESSSETUP);
				}
			}
			return res;
		}
		/// <summary>
		/// Clears all five state values this applet writes before the base cleans up its own, so a
		/// later session does not inherit a stale mode, key, type or name.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			ClearStateValue(m_SVOpenModal);
			ClearStateValue(m_SVCorrespondenceSetupKey);
			ClearStateValue(m_SVCORRSETUPTYPETable);
			ClearStateValue(m_SVCORRSETUPTYPEId);
			ClearStateValue(m_SVCORRSETUPNAME);
			base.CleanUpStateSettings();
		}
		/// <summary>
		/// CorrespondenceSetup lookup table page to be viewd in tab.
		/// </summary>
		public override Result InitView()
		{
			Result res = Result.Success;

			//reset Type drop down box selection.
			SaveStateValue(m_SVCORRSETUPTYPEId, "");
			// No modal flag is saved here, so InitialLoad finds it null: the select button is
			// hidden and the tab title is set.
			res += SetViewPage(this.PageUrl);

			return res;
		}
		/// <summary>
		/// CorrespondenceSetup lookup in modal form.
		/// p_bOpenModalWindow = false, applet in tab; =true, lookup in modal view.
		/// </summary>
		public Result InitView(bool p_bOpenModalWindow)
		{
			Result res = Result.Success;

			//reset Type drop down box selection.
			SaveStateValue(m_SVCORRSETUPTYPEId, "");

			SaveStateValue(m_SVOpenModal, p_bOpenModalWindow);
			// In a modal window the localized title becomes the window caption, and the window is
			// sized by the two constants.
			if (p_bOpenModalWindow)
			{
				//PageTitle
				string sPageTitle = NullDefault.StringDefault;
				Strings.LoadLocalString(ref sPageTitle, this, CorrespondenceSetupLookupApplet.m_CORRESPONDENCEPROCESSSETUPLOOKUPPAGETitle);
				res += OpenModalWindow( this.PageUrl,
					CorrespondenceSetupLookupApplet.m_CORRESPONDENCEPROCESSSETUPLOOKUPWINDOWWidth,
					CorrespondenceSetupLookupApplet.m_CORRESPONDENCEPROCESSSETUPLOOKUPWINDOWHeight,
					sPageTitle);
			}
			else
			{
				res += SetViewPage(this.PageUrl);
			}
	
			return res;
		}
		/// <summary>
		/// CorrespondenceProcessSetup lookup in modal view or tab view, 
		/// depending on the value of p_bOpenModalWindow flag.
		/// p_bOpenModalWindow=false-tab view, =true-modal view.
		/// If any one of the parameter is NullDefault then not applicable.
		/// </summary>
		public Result InitView(bool p_bOpenModalWindow, int p_iCorrespondenceSetupKey, int p_iCorrespondenceSetupType)
		{
			Result res = Result.Success;

			res += InitView(p_bOpenModalWindow, p_iCorrespondenceSetupKey, p_iCorrespondenceSetupType, NullDefault.StringDefault);
			
			return res;
		}
		/// <summary>
		/// CorrespondenceProcessSetup lookup in modal view or tab view, 
		/// depending on the value of p_bOpenModalWindow flag.
		/// p_bOpenModalWindow=false-tab view, =true-modal view.
		/// If any one of the parameter is NullDefault then not applicable.
		/// </summary>
		public Result InitView(bool p_bOpenModalWindow, int p_iCorrespondenceSetupKey, int p_iCorrespondenceSetupType, string CorrespondenceSetupName)
		{
			Result res = Result.Success;

			//reset Type drop down box selection.
			SaveStateValue(m_SVCORRSETUPTYPEId, "");

			//look for values in passed parameter.
			if((p_iCorrespondenceSetupKey != NullDefault.IntDefault) && (p_iCorrespondenceSetupKey > 1))
			{
				SaveStateValue(m_SVOpenModal, p_bOpenModalWindow);
				SaveStateValue(m_SVCorrespondenceSetupKey, p_iCorrespondenceSetupKey);

				if (p_bOpenModalWindow)
				{
					//PageTitle
					string sPageTitle = NullDefault.StringDefault;
					Strings.LoadLocalString(ref sPageTitle, this, CorrespondenceSetupLookupApplet.m_CORRESPONDENCEPROCESSSETUPLOOKUPPAGETitle);
					res += OpenModalWindow( this.PageUrl,
						CorrespondenceSetupLookupApplet.m_CORRESPONDENCEPROCESSSETUPLOOKUPWINDOWWidth,
						CorrespondenceSetupLookupApplet.m_CORRESPONDENCEPROCESSSETUPLOOKUPWINDOWHeight,
						sPageTitle);
				}
				else
				{
					res += SetViewPage(this.PageUrl);
				}
			}
			else if (((p_iCorrespondenceSetupType != NullDefault.IntDefault) && (p_iCorrespondenceSetupType > 0)) ||
				(CorrespondenceSetupName != NullDefault.StringDefault))
			{
				SaveStateValue(m_SVOpenModal, p_bOpenModalWindow);
				SaveStateValue(m_SVCORRSETUPTYPEId, p_iCorrespondenceSetupType);
				if (CorrespondenceSetupName != NullDefault.StringDefault)
				{
					SaveStateValue(m_SVCORRSETUPNAME, CorrespondenceSetupName);
				}

				
				if (p_bOpenModalWindow)
				{
					string sPageTitle = NullDefault.StringDefault;
					Strings.LoadLocalString(ref sPageTitle, this, CorrespondenceSetupLookupApplet.m_CORRESPONDENCEPROCESSSETUPLOOKUPPAGETitle);
					res += OpenModalWindow( this.PageUrl,
						CorrespondenceSetupLookupApplet.m_CORRESPONDENCEPROCESSSETUPLOOKUPWINDOWWidth,
						CorrespondenceSetupLookupApplet.m_CORRESPONDENCEPROCESSSETUPLOOKUPWINDOWHeight,
						sPageTitle);
				}
				else
				{
					res += SetViewPage(this.PageUrl);
				}
			}
			else
			{
				// Nothing usable was passed, so the lookup opens plainly and only the modal flag
				// is stored.
				res += InitView(p_bOpenModalWindow);
			}

			return res;
		}

		/// <summary>
		/// Runs after the base load, and only when it succeeds. It first configures the select
		/// button and title from the saved modal flag, then fills the type drop-down, and finally
		/// searches. The drop-down must be filled before the search so that a preset name reaches
		/// the edit box first. A missing select button is reported as a critical result, but the
		/// drop-down fill and the search still run.
		/// </summary>
		protected override Result InitialLoad()
		{
			Result res = Result.Success;


			res += base.InitialLoad();
			if (res.IsSuccess)
			{
				// Set buttons.
				Object objSelectButton = FindControl( m_SELECTButton );
				if (objSelectButton != null)
				{
					Object obj = GetStateValue(m_SVOpenModal);
					if(obj != null)
					{
						// In tab mode the title is set, and the select button keeps whatever
						// visibility the page gave it.
						if((bool)obj == false)
						{	
							//PageTitle
							string sPageTitle = NullDefault.StringDefault;
							Strings.LoadLocalString(ref sPageTitle, this, CorrespondenceSetupLookupApplet.m_CORRESPONDENCEPROCESSSETUPLOOKUPPAGETitle);
							res += SetViewTabTitle(sPageTitle);
						}
						else
						{
							//this is not a tab view, show select button.
							Button btnSelect = (Button)objSelectButton;
							// The flag is read through a string conversion rather than by using
							// the cast bool directly; only a true value makes the button visible.
							if(Converter.StringToBoolean(Converter.CastToString(obj)))
								btnSelect.Visible = true;
						}
					}
					else
					{
						// No flag in state, which is the path the parameterless InitView leaves,
						// is handled as a tab view with the select button hidden.
						Button btnSelect = (Button)objSelectButton;
						btnSelect.Visible = false;
	
						//PageTitle
						string sPageTitle = NullDefault.StringDefault;
						Strings.LoadLocalString(ref sPageTitle, this, CorrespondenceSetupLookupApplet.m_CORRESPONDENCEPROCESSSETUPLOOKUPPAGETitle);
						res += SetViewTabTitle(sPageTitle);
					}
				}
				else
				{
					res += new Result(this, AppletResultCodes.NOTFOUNDControl, ResultSeverity.Critical, "Not found button control btnSelect in InitialLoad().");
				}

				//Fill type drop down control of user authurized cs setup types.
				res += FillProcessTypeDropDownAndSetupName();

				//fill cs setup names.
				res += OnSearchCorrespondenceSetups();
			}

			return res;
		}

		#endregion Public Methods

		#region Applet Interaction Methods
		/// <summary>
		/// Builds an operative collection from the current filters, loads the matching setups into
		/// a new pager, and passes the pager to PopulateCorrespondenceSetupGrid. Every handler that
		/// changes the data or the filters calls this method to refresh the grid. Exceptions are
		/// caught and returned as a critical result rather than thrown.
		/// </summary>
		public Result OnSearchCorrespondenceSetups()
		{
			Result res = Result.Success;
			Data.DBOperativeCollection opcoll = new Data.DBOperativeCollection();
			

			Data.Paging.DataTablePager dtCSSetupPager = new Data.Paging.DataTablePager();
			try
			{
				// Name
				string sName		= Converter.CastToString(GetControlValueContaining(m_NAMEEditBox));
				// The name filter uses a Like comparison, so whatever pattern the user typed is
				// handed to the data layer unchanged.
				if (sName.Trim() != NullDefault.StringDefault)
				{
					opcoll.Add(new Data.IDOperativeByCommonID(m_sProductFamily, "CorrespondenceProcessSetup.Name",
						Data.ComparisonOperator.Like, sName));
					
				}

				// Table id for Type drop down box.
				object objCSSetupTypeId	= GetStateValue(m_SVCORRSETUPTYPEId);
				int iCSSetupTypeId	= Converter.CastToInt(objCSSetupTypeId);
				// Choosing "All" in the drop-down stores 0, so no type operative is added and
				// setups of every type match.
				if((iCSSetupTypeId != NullDefault.IntDefault) && (iCSSetupTypeId > 0))
				{
					opcoll.Add( new Data.IDOperativeByCommonID(m_sProductFamily, "CorrespondenceProcessSetup.CorrespondenceSetupType",
						Data.ComparisonOperator.Equals,iCSSetupTypeId));
				}

				// Call loadby method and fill setup component collection object.
				ICorrespondenceProcessSetupCollection csColl = NewComponent(
					m_CORRESPONDENCEPROCESSSETUPSMoniker, 
					CurrentUser)
					as ICorrespondenceProcessSetupCollection;

				// If the collection component cannot be created, no load runs and the pager goes
				// to the grid exactly as it was constructed.
				if (csColl != null)
				{
					res += csColl.GetCorrespondenceSetups(opcoll, ref dtCSSetupPager);
				}

				// Check result & populate CorrespondenceSetup grid.
				if (res.IsSuccess)
				{
					res += PopulateCorrespondenceSetupGrid(dtCSSetupPager);
				}
				else
				{
					res += new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Critical,
						"Error calling LoadExternal() value in OnSearchCorrespondenceSetups().");
				}

			}
			catch (Exception e)
			{
				res += new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Critical,
						"Unhadle exception occurred in OnSearchCorrespondenceSetups().", e);
			}

			return res;

		}
		/// <summary>
		/// OnAddCorrespondenceSetup.
		/// </summary>
		public Result OnAddCorrespondenceSetup()
		{
			Result res = Result.Success;

			//Call process setup creation applet and specify result event handler.
			res = CallChildApplet(m_CORRESPONDENCEPROCESSSETUPAPPLETMoniker, 
				new EventDelegate(OnCorrespondenceSetupAppletClosed));

			return res;
		}
		/// <summary>
		/// Launches the setup applet for the key given by the caller. The grid state is required
		/// only as a check that the grid is present; the key itself is not read from it.
		/// OnCorrespondenceSetupAppletClosed handles the return.
		/// </summary>
		public Result OnEditCorrespondenceSetup(object objCorrespondenceSetupKey)
		{
			// Get the selected cs setup key and launch the correspondence setup change applet
			// and specify result event handler.
			Result res = Result.Success;

			GridState gsCorrespondenceSetup = GetControlValueContaining(m_CORRESPONDENCEPROCESSSETUPGrid) as GridState;
			if (gsCorrespondenceSetup != null)
			{
				res = CallChildApplet(m_CORRESPONDENCEPROCESSSETUPAPPLETMoniker, 
					new EventDelegate(OnCorrespondenceSetupAppletClosed),
					Converter.CastToInt(objCorrespondenceSetupKey));
			}
			else
			{
				res += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Critical,
					"Null GridState object gsCorrespondenceSetup is Null in OnEditCorrespondenceSetup().");
			}

			return res;
		}
		/// <summary>
		/// Refreshes the grid after the child setup applet closes. When the child returns a value,
		/// its first element is saved as the setup key only while the search runs, then cleared. A
		/// failed refresh adds a critical result.
		/// </summary>
		public Result OnCorrespondenceSetupAppletClosed(params object[] objParams)
		{
			Result res = Result.Success;

			if((objParams.Length > 0))
			{
				SaveStateValue(m_SVCorrespondenceSetupKey, Converter.CastToInt(objParams[0]));
				res += OnSearchCorrespondenceSetups();
				ClearStateValue(m_SVCorrespondenceSetupKey);
			}
			else
			{
				res += OnSearchCorrespondenceSetups();
			}

			if (!res.IsSuccess)
			{
				res += new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Critical,
					"Error populating CorrespondenceSetup grid in OnCorrespondenceSetupAppletClosed().");
			}
			return res;
		}

		/// <summary>
		/// Closes the modal view; no state is cleared here.
		/// </summary>
		public Result OnCloseCorrespondenceSetupLookup()
		{
			
			Result res = Result.Success;
			if (res.IsSuccess)
			{
				res += CloseModalView();
			}
	
			return res;
		}
		/// <summary>
		/// Deletes only the first key in the grid's DeletedKeys list, then searches again. If no
		/// keys are marked, nothing happens and the result is success. If the key loads with no
		/// data found, nothing is deleted and no error is added.
		/// </summary>
		public Result OnDeleteCorrespondenceSetup()
		{
			Result res = Result.Success;

			GridState gsCorrespondenceSetup = GetControlValueContaining(m_CORRESPONDENCEPROCESSSETUPGrid) as GridState;
			if (gsCorrespondenceSetup != null)
			{
				if (gsCorrespondenceSetup.DeletedKeys.Count > 0)
				{
					ICorrespondenceProcessSetup csCorrespondenceSetup = NewComponent(m_CORRESPONDENCEPROCESSSETUPMoniker, CurrentUser) as ICorrespondenceProcessSetup;
					if (csCorrespondenceSetup != null)
					{
						int iKey = Converter.CastToInt(gsCorrespondenceSetup.DeletedKeys[0]);
						if (iKey != NullDefault.IntDefault)
						{
							csCorrespondenceSetup.CorrespondenceProcessSetupKey = iKey;
							res += csCorrespondenceSetup.LoadByKey();

							if (res.IsSuccess)
							{
								if(!res.IsNoDataFound)
								{
									res += csCorrespondenceSetup.Delete();
									// This specific result code is turned into a localized message
									// box and then reset to success, so the grid still refreshes
									// and the user sees a message instead of an error.
									if (res.Code == 6012L)
									{
										string message = LoadLocalString("CorrespondenceProcessSetupCantDeleteAssociatedRecordExists");										
										OpenMessageBox(message, CmdShowMessageBox.MessageBoxType.OKOnly);
										res = Result.Success;
									}

									if (res.IsSuccess)
									{
										res += OnSearchCorrespondenceSetups();
										if (!res.IsSuccess)
										{
											res += new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Critical,
												"Error populating CorrespondenceSetup grid in OnDeleteCorrespondenceSetup().");
										}
									}
									else
									{
										res += new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Critical,
											"Unable to delete CorrespondenceSetup object in OnDeleteCorrespondenceSetup().");
									}
								}
							}
							else
							{
								res += new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Critical,
									"Unable to load CorrespondenceSetup object in OnDeleteCorrespondenceSetup().");
							}
						}
					}
					else
					{
						res += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Critical,
							"Null object CorrespondenceSetup in OnDeleteCorrespondenceSetup().");
					}
				}
			}
			else
			{
				res += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Critical,
					"Null GridState object gsCorrespondenceSetup in OnDeleteCorrespondenceSetup().");
			}
			return res;
		}

		/// <summary>
		/// Works only when the modal flag is true; in tab mode a double-click does nothing. The
		/// grid's selected key must be a string that converts to a positive int. For example, "57"
		/// closes the window returning 57, while "0" or a non-string closes it returning
		/// NullDefault.IntDefault.
		/// </summary>
		public Result OnDblClickInCorrespondenceSetupGrid()
		{
			Result res = Result.Success;
			Object objOpenModal = GetStateValue(m_SVOpenModal);
			if (objOpenModal != null && Converter.StringToBoolean(Converter.CastToString(objOpenModal)))
			{
				// Check if it's really a grid state.
				Object objGridState = VContext.ControlValues[m_CORRESPONDENCEPROCESSSETUPGrid];
				if (objGridState is GridState)
				{
					int iCorrespondenceSetupKey		= NullDefault.IntDefault;
					object selectedKey = ((GridState)objGridState).SelectedKey;
					if (selectedKey is string)
					{
						int iKey = Converter.CastToInt(selectedKey);
						if(iKey != NullDefault.IntDefault)
						{
							if (iKey > 0)
							{
								// Obtain the setup key from selected key.
								iCorrespondenceSetupKey = iKey;
							}
						}
					}
					if (res.IsSuccess)
					{
						res += CloseModalView(iCorrespondenceSetupKey); 
					}
				}
			}

			return res;
		}
		/// <summary>
		/// Blanks every control whose key contains "eb" anywhere, sets the type drop-down back to 0
		/// ("All"), and clears the saved key and type. Keys are collected first and set afterwards,
		/// so SetControlValue runs only after the enumeration has finished.
		/// </summary>
		public Result OnClickClear()
		{
			Result res = Result.Success;

			// reset all eb controls in the collection.
			IDictionaryEnumerator elements = VContext.ControlValues.GetEnumerator();
			ArrayList editBoxslist = new ArrayList();
			if (elements != null)
			{
				while (elements.MoveNext())
				{
					// get eb controls
					if (elements.Key.ToString().IndexOf("eb") != -1)
					{
						editBoxslist.Add(elements.Key.ToString());
					}
				}
				foreach(string ctl in editBoxslist)
				{
					if (ctl.IndexOf("eb") != -1)
					{
						// res is assigned rather than accumulated, so after the loop it holds the
						// result of the last edit box set; the loop stops at the first failure.
						res = SetControlValue(ctl,"");
					}
					if (!res.IsSuccess)
					{
						break;
					}
				}
				
				//reset StateValue for type drop down control.
				res += SetControlValueContaining(m_TYPEDropdownBox, 0);

				//reset the statevalues.
				ClearStateValue(m_SVCorrespondenceSetupKey);
				// Clearing the type id means the next search has no type filter, which matches the
				// drop-down now reading 0.
				ClearStateValue(m_SVCORRSETUPTYPEId);
			}
			return res;
		}
		/// <summary>
		/// Reads the drop-down value into state, because the search takes the type from state and
		/// not from the control. It then drops any saved setup key and searches again.
		/// </summary>
		public Result OnSetupTypeChanged()
		{
			Result res = Result.Success;
	
			//Get the setup type selected and save it in the ViewContext
			int iValue = Converter.CastToInt(GetControlValueContaining(m_TYPEDropdownBox));						
			
			SaveStateValue(m_SVCORRSETUPTYPEId, iValue);
			
			//reset the csSetupKey state value - not database key.
			ClearStateValue(m_SVCorrespondenceSetupKey);

			//fill the grid.
			res = OnSearchCorrespondenceSetups();

			return res;
		}

		/// <summary>
		/// Opens the image applet with the fixed argument 1234 and returns the applet's result.
		/// </summary>
		public Result OnClickGenerateImage()
		{
			Result result = Result.Success;
			result = OpenApplet(CorrespondenceSetupLookupApplet.m_CORRESPONDENCEIMAGEAPPLETMoniker,
								1234);

			return result;

		}
		#endregion Applet Interaction Methods

		#region Populate Data Methods

		/// <summary>
		/// Adds four display columns to the pager and subscribes PopulateCorrespondenceSetup to
		/// AfterPage, so each page the user moves to gets its columns filled. The first page is
		/// filled right away, and the pager is then handed to the grid state from the posted
		/// control values. When no grid state exists, the data is bound directly to the Grid
		/// control found on the page.
		/// </summary>
		private Result PopulateCorrespondenceSetupGrid(Data.Paging.DataTablePager p_dtCorrespondenceSetup)
		{
			Result res = Result.Success;

			try
			{
				GridState gsCorrespondenceSetup = GetControlValueContaining(m_CORRESPONDENCEPROCESSSETUPGrid) as GridState;

				p_dtCorrespondenceSetup.DataTable.CaseSensitive = false;

				//Add the additional columns.
				p_dtCorrespondenceSetup.Columns.Add(new System.Data.DataColumn("gcSetupKey", typeof(int)));
				p_dtCorrespondenceSetup.Columns.Add(new System.Data.DataColumn("gcName", typeof(string)));
				p_dtCorrespondenceSetup.Columns.Add(new System.Data.DataColumn("gcType", typeof(string)));
				p_dtCorrespondenceSetup.Columns.Add(new System.Data.DataColumn("gcDescription", typeof(string)));

				//Populate Item values after paging is done.
				p_dtCorrespondenceSetup.AfterPage += new EventHandler<Welririx.Core.Data.Paging.PagerEventArgs>(this.PopulateCorrespondenceSetup);

				//Populate first page.
				PopulateCorrespondenceSetup(p_dtCorrespondenceSetup);
				
				if (res.IsSuccess)
				{
					gsCorrespondenceSetup = GetControlValueContaining(m_CORRESPONDENCEPROCESSSETUPGrid) as GridState;
					if (gsCorrespondenceSetup != null)
					{
						res += gsCorrespondenceSetup.AddData(p_dtCorrespondenceSetup, false);
					}
					else
					{
						// Try to get control from forms
						Grid gdCorrespondenceSetup = FindControl(m_CORRESPONDENCEPROCESSSETUPGrid) as Grid;
						if (gdCorrespondenceSetup != null)
						{
							res += gdCorrespondenceSetup.AddData(p_dtCorrespondenceSetup, false);
							gdCorrespondenceSetup.DataBind();
						}
						else
						{
							res += new Result(this, AppletResultCodes.NOTFOUNDControl, ResultSeverity.Critical, "Not found GridState or Grid Control in PopulateCorrespondenceSetupGrid.");
						}
					}
					
				}
			}
			catch (Exception)
			{
				res += new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Critical,
					"Unhadle exception occurred in PopulateCorrespondenceSetupGrid().");
			}
			
			return res;
		}

		/// <summary>
		/// AfterPage adapter that recomputes the display columns for the rows of the page just
		/// loaded.
		/// </summary>
		private void PopulateCorrespondenceSetup(object sender, Welririx.Core.Data.Paging.PagerEventArgs e)
		{
			PopulateCorrespondenceSetup((e.Pager as Welririx.Core.Data.Paging.DataTablePager));
		}

		/// <summary>
		/// Fills gcSetupKey, gcType, gcName and gcDescription for each row in the current page. The
		/// type name comes from reloading the shared CompList component by the row's key, so each
		/// row costs one LoadByKey. The first load failure, or a row without a key, adds a critical
		/// result and stops the loop. Changes are accepted only when every row succeeded.
		/// </summary>
		private Result PopulateCorrespondenceSetup(Welririx.Core.Data.Paging.DataTablePager p_dtCorrespondenceSetup)
		{
			Result res = Result.Success;

			try
			{
				ICorrespondenceProcessSetup csCorrespondenceSetup	= null;

				p_dtCorrespondenceSetup.DataTable.CaseSensitive = false;

				//Assign Name and Type values for the rows.
				foreach (System.Data.DataRow row in p_dtCorrespondenceSetup.Rows)
				{
					//fetch additional columns and fill in data.
					if (row["CORRPROCESSSETUPKEY"] != null)
					{
						// Get the process setup key
						row["gcSetupKey"] = Converter.CastToInt(row["CORRPROCESSSETUPKEY"]);
						//Load Process Setup component using key.
						csCorrespondenceSetup = CompList.GetByID(m_CORRESPONDENCEPROCESSSETUP) as ICorrespondenceProcessSetup;
						csCorrespondenceSetup.CorrespondenceProcessSetupKey = Convert.ToInt32(row["CORRPROCESSSETUPKEY"]);
						res += csCorrespondenceSetup.LoadByKey();

						if (res.IsSuccess && csCorrespondenceSetup.IsLoaded)
						{
						
							//Populate Type from the setup type.
							if (csCorrespondenceSetup.CorrespondenceProcessSetupType != null)
							{
								row["gcType"] = csCorrespondenceSetup.CorrespondenceProcessSetupType.TypeName;
							}
							else
							{
								// A setup with no type object gets an empty type cell rather than
								// a null.
								row["gcType"] = string.Empty;
							}
						}
						else
						{
							res += new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Critical,
								"Unable to load Correspondence Process Setup object in PopulateCorrespondenceSetupGrid.");
							break;
						}
					}
					else
					{
						res += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Critical,
							"Null object CorrespondenceProcessSetup in PopulateCorrespondenceSetupGrid().");
						break;
					}

					if (row["NAME"] != null)
					{
						row["gcName"] = row["NAME"].ToString();
					}
					if (row["DESCRIPT"] != null)
					{
						row["gcDescription"] = row["DESCRIPT"].ToString();
					}
				}

				if (res.IsSuccess)
				{
					p_dtCorrespondenceSetup.AcceptChanges();
				}
			}
			catch (Exception)
			{
				res += new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Critical,
					"Unhadle exception occurred in PopulateCorrespondenceSetupGrid().");
			}
			
			return res;
		}

		#endregion Populate Data Methods

		#region Control Event Handlers

		/// <summary>
		/// Fills the process type drop down and the setup name.
		/// </summary>
		private Result FillProcessTypeDropDownAndSetupName()
		{
			Result res = Result.Success;
			System.Data.DataTable dtProcessSetup = null;

			// Obtain drop down control reference.
			Object objdropdown = FindControl(m_TYPEDropdownBox);
			if (objdropdown != null)
			{
				DropDownBox ddbType = (DropDownBox)objdropdown;
				res += CorrespondenceUtility.GetCorrespondenceProcessSetupTypes(ref dtProcessSetup);
				if (res.IsSuccess)
				{
					if ((dtProcessSetup != null) && (dtProcessSetup.Rows.Count > 0))
					{
						//Save the drop down table for later use.
						SaveStateValue(m_SVCORRSETUPTYPETable, dtProcessSetup);

						ddbType.AddItem( new DropDownItem("All", "0", NullDefault.StringDefault));
						
						foreach (System.Data.DataRow row in dtProcessSetup.Rows)
						{
							string sTypeName = row["TypeName"].ToString();
							string sTypeId = row["TypeId"].ToString();
							string sProductFamily = row["ProductFamily"].ToString();
							string sMoniker = row["Moniker"].ToString();

							if(!sTypeName.Trim().Equals(NullDefault.StringDefault) &&
								!sTypeId.Trim().Equals(NullDefault.StringDefault) &&
								!sProductFamily.Trim().Equals(NullDefault.StringDefault) &&
								!sMoniker.Trim().Equals(NullDefault.StringDefault))
							{
								ddbType.AddItem( new DropDownItem(sTypeName, sTypeId, NullDefault.StringDefault));
							}
						}
						// Set the drop down control to the current ProcessSetup
						object objCSSetupTypeId = GetStateValue(m_SVCORRSETUPTYPEId);
						// Selects the entry matching the saved type id, so a type preset through
						// InitView shows as selected.
						ddbType.SelectedValue = Converter.CastToString(objCSSetupTypeId);

						//Fill in cs setup name.
						Object objCSSetupName = GetStateValue(m_SVCORRSETUPNAME);
						if(objCSSetupName != null)
						{
							EditBox ebName = FindControl(m_NAMEEditBox) as EditBox;
							if (ebName != null)
							{
								ebName.Text = Converter.CastToString(objCSSetupName);
							}
						}
					}
					else
					{
						res += new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Critical,
							"Unable to load CorrespondenceProcessSetupTypes in FillProcessTypeDropDown().");
					}
				}
				else
				{
					res += new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Critical,
						"Unable to load CorrespondenceProcessSetupTypes in FillProcessTypeDropDown().");
				}
			}
			else
			{
				res += new Result(this, AppletResultCodes.NOTFOUNDControl, ResultSeverity.Critical,
					"Not found controlddbType in FillProcessTypeDropDown().");
			}
	
			return res;
		}
		#endregion Control Event Handlers

		#region Nested Classes

		/// <summary>
		/// Codes attached to the critical Results this applet creates, numbered 0 through 3.
		/// </summary>
		public struct AppletResultCodes
		{
			//Error - forwards.
			public const long NULLComponent						= 0L;
			public const long FAILEDOperation					= 1L;
			public const long NULLControl						= 2L;
			public const long NOTFOUNDControl					= 3L;

		}
		#endregion Nested Classes
	}
}
