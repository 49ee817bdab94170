/*
 * Reads and writes account data in an XML document whose element names, attribute names and
 * attribute values are stored encrypted. Every XPath query is therefore built from
 * cryptor.encryptText output, and every attribute read goes through decryptAttributeValue. The
 * loaders and updaters take _threadLock, reset the shared navigator to the root and step into the
 * document element before selecting, because that navigator is a single field reused by every
 * call. Entry loaders turn matched nodes into RegularEntry or SingleEntry objects, using
 * createValueList for the ValueList children and createDateRange with createDateList for the
 * recurrence data of regular entries. Failures are logged through exceptionHandler, and the method
 * returns whatever it had built so far or its initial default.
 */
using MyMicroBalance.Function.Localisation;
using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.IO;
using System.Collections.Generic;
using System;
using System.IO;
using System.Xml.XPath;
using System.Xml;
using System.Text;
using System.Xml.Serialization;

namespace MyMicroBalance.Function.IO.Datasource
{
	public partial class XmlFilesource : CommonDatasource
	{
		#region public_methods

		/// <summary>
		/// This method updates a property in a xml document.
		/// </summary>
		/// <param name="property">The property, that shall be updated.</param>
		/// <param name="datamodel">The datamodel, that holds the connections between the xml document and the rest of the app.</param>
		/// <returns>true, if the update was successful, else false.</returns>
		public override Boolean updateProperty(Property property, MyMicroBalance.Datamodel.Datamodel datamodel)
		{
			// Stays false when no node under PropertyConfiguration carries the property's
			// encrypted id, so callers can tell an unmatched id from a written one.
			Boolean property_updated = false;
			try
			{
				// The navigator is an instance field shared by all methods; without the lock, two
				// threads could move it at once and select from the wrong position.
				lock (_threadLock)
				{
					// Moving to the root and then to its first element child positions the
					// navigator on the document element, which every relative XPath below is
					// evaluated against.
					this.moveNavigatorToRoot();
					this.currentWELTATRONavigator.MoveToChild(XPathNodeType.Element);
					// "//node()" walks every descendant of PropertyConfiguration, so property
					// nodes are found at any nesting depth; nodes without the id attribute simply
					// return an empty string from GetAttribute.
					String selectionString = cryptor.encryptText("PropertyConfiguration") + "//node()";
					XPathNodeIterator headXpni = this.currentWELTATRONavigator.Select(selectionString);
					while (headXpni.MoveNext())
					{
						// The plain id is encrypted and compared with the stored text, which only
						// matches because the same input always encrypts to the same output.
						if (headXpni.Current.GetAttribute(cryptor.encryptText("id"), String.Empty) == this.cryptor.encryptText(property.Id.ToString()))
						{
							// The attributes shared by every property kind are written first; the
							// kind-specific ones follow in the type branches below.
							property_updated = updateAttribute(headXpni, "name", property.Name);
							property_updated = updateAttribute(headXpni, "print", property.Print.ToString());
							property_updated = updateAttribute(headXpni, "visible", property.Visible.ToString());
							property_updated = updateAttribute(headXpni, "order", property.Order.ToString());
							// The update time is formatted with the base date format and the
							// datamodel culture, so the stored text does not depend on the culture
							// of the running machine.
							property_updated = updateAttribute(headXpni, "updated", property.Updated.ToString(MyMicroBalanceBaseCultur.getBaseDateFormat(), MyMicroBalanceBaseCultur.getDatamodelCultureInfo()));
							property_updated = updateAttribute(headXpni, "fingerprint", property.Fingerprint);
							// simple property
							if (property is SimpleProperty)
							{
								// The branch is chosen by runtime type; a property that is none of
								// the three handled types gets only the shared attributes written.
								SimpleProperty simpleProperty = (SimpleProperty)property;
								property_updated = updateAttribute(headXpni, "defaultValue", simpleProperty.DefaultValue.ToString());
								property_updated = updateAttribute(headXpni, "simplePropertyKind", simpleProperty.SimplePropertyKind.ToString());
							}
							else if (property is AmountProperty)
							{
								// amount property
								AmountProperty amountProperty = (AmountProperty)property;
								// Amounts are written in the app's standard number format so that
								// convertWELTATROStandardStringToDouble can parse them on load.
								property_updated = updateAttribute(headXpni, "defaultValue", AmountLocalisation.convertDoubleToWELTATROStandard(Convert.ToDouble(amountProperty.DefaultValue)));
								// Enum values are stored by name through ToString, which matches
								// the case-insensitive Enum.Parse style used by the loaders in
								// this class.
								property_updated = updateAttribute(headXpni, "amountPropertyKind", amountProperty.AmountPropertyKind.ToString());
								property_updated = updateAttribute(headXpni, "minValue", amountProperty.MinValue.ToString());
								property_updated = updateAttribute(headXpni, "maxValue", amountProperty.MaxValue.ToString());
								// The exchange value uses the same standard number format as the
								// default value, so it can be read back without depending on the
								// local decimal separator.
								property_updated = updateAttribute(headXpni, "currencyExchangeValue", AmountLocalisation.convertDoubleToWELTATROStandard(amountProperty.CurrencyExchangeValue));
								property_updated = updateAttribute(headXpni, "currencySign", amountProperty.CurrencySign.ToString());
								// A missing reference column is stored as the empty Guid text
								// rather than left out, so the attribute always holds a
								// GUID-shaped string.
								property_updated = updateAttribute(headXpni, "referencingAmountColumn", amountProperty.ReferencingAmountColumn == null ? Guid.Empty.ToString() : amountProperty.ReferencingAmountColumn.ToString());
							}
							else if (property is MathProperty)
							{
								// math property
								MathProperty mathProperty = (MathProperty)property;
								property_updated = updateAttribute(headXpni, "defaultValue", AmountLocalisation.convertDoubleToWELTATROStandard(Convert.ToDouble(mathProperty.DefaultValue)));
								property_updated = updateAttribute(headXpni, "mathPropertyKind", mathProperty.MathPropertyKind.ToString());
								property_updated = updateAttribute(headXpni, "mathSign", mathProperty.MathSign.ToString());
								property_updated = updateAttribute(headXpni, "conjunctionPropertyId", mathProperty.ConjunctionPropertyId.ToString());
								// As with the referencing column, a missing second property is
								// written as the empty Guid text.
								property_updated = updateAttribute(headXpni, "secondPropertyId", mathProperty.SecondPropertyId == null ? Guid.Empty.ToString() : mathProperty.SecondPropertyId.ToString());
							}
						}
					}
					// Runs after the loop whether or not a node matched, so the property id helper
					// lists are rebuilt from the datamodel on every call.
					this.generatPropertyIdHelperLists(datamodel);
					// The main update timestamp is set even when no matching property node was
					// found.
					this.setMainUpdateDatetime();
				}
			}
			catch (System.Exception ex)
			{
				// Exceptions are not rethrown; the caller only sees the returned flag.
				this.exceptionHandler.logException("An error occured when updating a property: " + ex.ToString());
			}
			return property_updated;
		}

		/// <summary>
		/// This method updates the individual parameter in an xml document.
		/// </summary>
		/// <returns>true, if the update was successful, else false.</returns>
		public override Boolean updateIndividualParameter()
		{
			Boolean individual_param_updated = false;
			try
			{
				lock (_threadLock)
				{
					this.moveNavigatorToRoot();
					this.currentWELTATRONavigator.MoveToChild(XPathNodeType.Element);
					// Only the first IndividualParameter child of the document element is
					// replaced; if none exists, nothing is written and no timestamp changes.
					String searchnode = this.cryptor.encryptText("IndividualParameter");
					XPathNodeIterator xpni = this.currentWELTATRONavigator.Select(searchnode);
					if (xpni.MoveNext())
					{
						// A cloned navigator is deleted instead of the iterator's own, and the
						// iterator is first moved to the parent so that, after deletion, it sits
						// on the document element where the new node is inserted.
						XPathNavigator navi = xpni.Current.CreateNavigator();
						xpni.Current.MoveToParent();
						navi.DeleteSelf();

						// The replacement node is produced by the parent file manager writing into
						// a memory stream, then read back as a string for insertion.
						Stream memory_stream = new MemoryStream();
						XmlWriter writer = new XmlTextWriter(memory_stream, Encoding.UTF8);
						this.parentFileManager.writeIndividualParameter(writer);
						// Flush pushes buffered writer output into the stream; without it the
						// reader below could see an incomplete node.
						writer.Flush();
						// The stream position must return to 0 after writing, otherwise ReadToEnd
						// starts at the end and returns an empty string.
						memory_stream.Position = 0;
						StreamReader str_reader = new StreamReader(memory_stream);
						String node = str_reader.ReadToEnd();
						// PrependChild parses the string as XML and inserts it as the first child
						// of the document element, so the written text must be a well-formed
						// fragment.
						xpni.Current.PrependChild(node);

						// Both timestamps are only refreshed when the old node was found and
						// replaced.
						this.setIndividualParameterUpdateDatetime();
						this.setMainUpdateDatetime();
					}
				}
			}
			catch (System.Exception ex)
			{
				this.exceptionHandler.logException("An error occured when updating the individual parameter: " + ex.ToString());
			}
			return individual_param_updated;
		}

		public override List<RegularEntry> loadRegularEntries(String accountId)
		{
			List<RegularEntry> loaded_regular_entires = new List<RegularEntry>();
			try
			{
				lock (_threadLock)
				{
					this.moveNavigatorToRoot();
					this.currentWELTATRONavigator.MoveToChild(XPathNodeType.Element);
					// Selects every child node of the account's RegularEntries element, with the
					// account identified by its encrypted id attribute; an unknown account yields
					// an empty selection and an empty list.
					String selectionString = cryptor.encryptText("AccountList") + "/" + cryptor.encryptText("Account") + "[@" + cryptor.encryptText("id") + "='"
						+ cryptor.encryptText(accountId.ToString()) + "']/" + cryptor.encryptText("Entries") + "/" + cryptor.encryptText("RegularEntries") + "/node()";
					XPathNodeIterator searchNode = this.currentWELTATRONavigator.Select(selectionString);
					while (searchNode.MoveNext())
					{
						// node() also returns text, whitespace and comment nodes, so the encrypted
						// element name filters the results down to RegularEntry elements.
						if (searchNode.Current.Name.Equals(cryptor.encryptText("RegularEntry")))
						{
							// create creation date:
							String createDateString = this.decryptAttributeValue("creationDate", searchNode).ToString();
							// Creation dates are stored as datamodel date strings and converted
							// through DateTimeLocalisation.
							DateTime creationDate = DateTimeLocalisation.getDateTimeFromDatamodelString(createDateString);
							DateTime updateDateTime = this.getUpdateDateTimeAttribute(searchNode);
							// Enum.Parse ignores case but throws on an unknown kind; such a throw
							// ends the whole loop, and entries already added are still returned.
							loaded_regular_entires.Add(new RegularEntry(accountId,
																		createValueList(searchNode),
																		(EntryKind)Enum.Parse(typeof(EntryKind), this.decryptAttributeValue("kind", searchNode).ToString(), true),
								this.decryptAttributeValue("id", searchNode).ToString(),
								creationDate, updateDateTime,
								createDateRange(searchNode),
								this.decryptAttributeValue("transferAccountId", searchNode).ToString(),
								this.decryptAttributeValue("transferEntryId", searchNode).ToString(),
								this.decryptAttributeValue("longitude", searchNode).ToString(),
								this.decryptAttributeValue("latitude", searchNode).ToString(),
								this.datamodel));
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				this.exceptionHandler.logException("An error occured when loading the regular entry list: " + ex.ToString());
			}
			return loaded_regular_entires;
		}

		public override List<SingleEntry> loadSingleEntryListByCategoryId(String accountId, String propertyId, String categoryId)
		{
			List<SingleEntry> categoryBasedList = new List<SingleEntry>();
			try
			{
				lock (_threadLock)
				{
					this.moveNavigatorToRoot();
					this.currentWELTATRONavigator.MoveToChild(XPathNodeType.Element);
					// Selects SingleEntry elements at any depth below SingleEntries whose
					// ValueList holds a value element with valueObject equal to the encrypted
					// category id, whichever property that value belongs to.
					String selectionString = cryptor.encryptText("AccountList") + "/" + cryptor.encryptText("Account") + "[@" + cryptor.encryptText("id") + "='"
						+ cryptor.encryptText(accountId.ToString()) + "']/" + cryptor.encryptText("Entries") + "/" + cryptor.encryptText("SingleEntries") + "//"
						+ cryptor.encryptText("SingleEntry") + "[" + cryptor.encryptText("ValueList") + "/" + cryptor.encryptText("value") + "[@" + cryptor.encryptText("valueObject") + "='"
						+ cryptor.encryptText(categoryId.ToString()) + "']]";
					XPathNodeIterator searchNode = this.currentWELTATRONavigator.Select(selectionString);
					while (searchNode.MoveNext())
					{
						if (searchNode.Current.Name.Equals(cryptor.encryptText("SingleEntry")))
						{
							// create creation date:
							String createDateString = this.decryptAttributeValue("creationDate", searchNode).ToString();
							DateTime creationDate = DateTimeLocalisation.getDateTimeFromDatamodelString(createDateString);
							// create date:
							String dateString = this.decryptAttributeValue("date", searchNode).ToString();
							// Single entries carry their own booking date, while regular entries
							// get theirs from a DateRange.
							DateTime date = DateTimeLocalisation.getDateTimeFromDatamodelString(dateString);
							DateTime updateDateTime = this.getUpdateDateTimeAttribute(searchNode);
							categoryBasedList.Add(new SingleEntry(accountId,
																 createValueList(searchNode),
																 (EntryKind)Enum.Parse(typeof(EntryKind), this.decryptAttributeValue("kind", searchNode).ToString(), true),
								this.decryptAttributeValue("id", searchNode).ToString(),
								creationDate, updateDateTime, date,
								this.decryptAttributeValue("transferAccountId", searchNode).ToString(),
								this.decryptAttributeValue("transferEntryId", searchNode).ToString(),
								this.decryptAttributeValue("longitude", searchNode).ToString(),
								this.decryptAttributeValue("latitude", searchNode).ToString(),
								this.datamodel));
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				this.exceptionHandler.logException("An error occured when loadSingleEntryListByCategoryId(): " + ex.ToString());
			}
			return categoryBasedList;
		}

		public override RegularEntry loadRegularEntryById(String accountId, String entryId)
		{
			RegularEntry regularEntryById = null;
			try
			{
				lock (_threadLock)
				{
					this.moveNavigatorToRoot();
					this.currentWELTATRONavigator.MoveToChild(XPathNodeType.Element);
					// Uses the same query as loadRegularEntries; the id match happens in the loop
					// on decrypted values instead of in the XPath.
					String selectionString = cryptor.encryptText("AccountList") + "/" + cryptor.encryptText("Account") + "[@" + cryptor.encryptText("id") + "='"
						+ cryptor.encryptText(accountId.ToString()) + "']/" + cryptor.encryptText("Entries") + "/" + cryptor.encryptText("RegularEntries") + "/node()";
					XPathNodeIterator searchNode = this.currentWELTATRONavigator.Select(selectionString);
					while (searchNode.MoveNext())
					{
						// Each candidate's id is decrypted and compared as plain text, which makes
						// this a linear scan over all regular entries of the account.
						if (searchNode.Current.Name.Equals(cryptor.encryptText("RegularEntry")) && this.decryptAttributeValue("id", searchNode).ToString().Equals(entryId))
						{
							// create creation date:
							String createDateString = this.decryptAttributeValue("creationDate", searchNode).ToString();
							DateTime creationDate = DateTimeLocalisation.getDateTimeFromDatamodelString(createDateString);
							DateTime updateDateTime = this.getUpdateDateTimeAttribute(searchNode);
							regularEntryById = new RegularEntry(accountId,
																createValueList(searchNode),
																(EntryKind)Enum.Parse(typeof(EntryKind), this.decryptAttributeValue("kind", searchNode).ToString(), true),
								this.decryptAttributeValue("id", searchNode).ToString(),
								creationDate, updateDateTime,
								createDateRange(searchNode),
								this.decryptAttributeValue("transferAccountId", searchNode).ToString(),
								this.decryptAttributeValue("transferEntryId", searchNode).ToString(),
								this.decryptAttributeValue("longitude", searchNode).ToString(),
								this.decryptAttributeValue("latitude", searchNode).ToString(),
								this.datamodel);
							// Stops at the first match, so if ids repeat, the earliest entry in
							// document order is returned.
							break;
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				this.exceptionHandler.logException("An error occured when loadRegularEntryById(): " + ex.ToString());
			}
			// Null when the account or entry is not found, or when building the entry threw.
			return regularEntryById;
		}

		/// <summary>
		/// Builds typed Value objects from the ValueList children of the entry node the iterator
		/// currently points at.
		/// </summary>
		private List<Value> createValueList(XPathNodeIterator searchNode)
		{
			List<Value> valueList = new List<Value>();
			// These hold the last property id and raw value read, so the catch block can report
			// which value failed to convert.
			String debug_property_id = "";
			object debug_value = "";
			try
			{
				// A separate navigator is created so selecting inside the entry does not move the
				// caller's iterator.
				XPathNavigator navigator = searchNode.Current.CreateNavigator();
				XPathNodeIterator xpni = navigator.Select(this.cryptor.encryptText("ValueList") + "/node()");
				String currentProperyId = null;
				while (xpni.MoveNext())
				{
					currentProperyId = this.decryptAttributeValue("propertyId", xpni).ToString();
					debug_property_id = currentProperyId;
					debug_value = this.decryptAttributeValue("valueObject", xpni);
					// The numeric list is checked before the date list, so an id present in both
					// is parsed as a number; ids in neither list keep the raw decrypted object.
					if (this.doubleCheckPropertyIdList.Contains(currentProperyId))
					{
						// Numeric values are stored in the app's standard number format and parsed
						// back with the matching converter rather than the local culture.
						valueList.Add(new Value(AmountLocalisation.convertWELTATROStandardStringToDouble(this.decryptAttributeValue("valueObject", xpni)), currentProperyId));
					}
					else if (this.dateTimeCheckPropertyIdList.Contains(currentProperyId))
					{
						valueList.Add(new Value(DateTimeLocalisation.getDateTimeFromDatamodelString(this.decryptAttributeValue("valueObject", xpni)), currentProperyId));
					}
					else
					{
						valueList.Add(new Value(this.decryptAttributeValue("valueObject", xpni), currentProperyId));
					}
				}
			}
			catch (System.Exception ex)
			{
				this.exceptionHandler.logException("An error occured when creating a value list: " + ex.ToString() + " Prop: "
					+ this.datamodel.PropertyConfiguration.getPropertyById(debug_property_id).GetType().ToString() + " Value: " + debug_value.ToString());
			}
			// On an exception the list holds the values converted before the failure.
			return valueList;
		}

		/// <summary>
		/// This method generates a list of the property ids of all amount related properties.
		/// </summary>
		/// <param name="listOfProperties">The current property list to look into.</param>
		/// <returns>the list of amount related property ids.</returns>
		private List<String> generateAmountPropertyIds(List<Property> listOfProperties)
		{
			// Amount and math properties count as numeric, as do simple properties of kind
			// Integer; for example, [Amount A, Text B, Integer C] gives [A, C].
			List<String> amountPropertyIds = new List<String>();
			try
			{
				foreach (Property prop in listOfProperties)
				{
					String currentId = prop.Id;
					// getCurrentProperty searches the same list by id, so with unique ids each
					// lookup returns prop itself; with duplicate ids it returns the first holder
					// of that id.
					if (this.getCurrentProperty(currentId, listOfProperties) is AmountProperty ||
						this.getCurrentProperty(currentId, listOfProperties) is MathProperty ||
						(this.getCurrentProperty(currentId, listOfProperties) is SimpleProperty && ((SimpleProperty)this.getCurrentProperty(currentId, listOfProperties)).SimplePropertyKind.Equals(SimplePropertyKind.Integer)))
					{
						amountPropertyIds.Add(currentId);
					}
				}
			}
			catch (System.Exception ex)
			{
				this.exceptionHandler.logException("An error occured when generating an amount property id list: " + ex.ToString());
			}
			return amountPropertyIds;
		}

		/// <summary>
		/// This method generates a list of property of type date time.
		/// </summary>
		/// <param name="listOfProperties">The current property list to look into.</param>
		/// <returns>the list of date time properties.</returns>
		private List<String> generateDatePropertyIds(List<Property> listOfProperties)
		{
			// Only simple properties of kind DateTime are collected; any other kind or type is
			// skipped.
			List<String> timePropertyIds = new List<String>();
			try
			{
				foreach (Property prop in listOfProperties)
				{
					String currentId = prop.Id;
					// The type test comes before the cast, and && short-circuits, so a non-simple
					// property never reaches the cast.
					if ((this.getCurrentProperty(currentId, listOfProperties) is SimpleProperty) && ((SimpleProperty)this.getCurrentProperty(currentId, listOfProperties)).SimplePropertyKind.Equals(SimplePropertyKind.DateTime))
					{
						timePropertyIds.Add(currentId);
					}
				}
			}
			catch (System.Exception ex)
			{
				this.exceptionHandler.logException("An error occured when generating an amount property id list: " + ex.ToString());
			}
			return timePropertyIds;
		}

		/// <summary>
		/// A method to search the property with the given id in the list of properties.
		/// </summary>
		/// <param name="id">The id of the searched property.</param>
		/// <returns>The searched property.</returns>
		private Property getCurrentProperty(String id, List<Property> propertyList)
		{
			// Null is returned when no property has the id, when the list is empty, and also when
			// iterating a null list throws and the exception is logged.
			Property currentProp = null;
			try
			{
				foreach (Property prop in propertyList)
				{
					// Ids are compared with string ==, which is an exact, case-sensitive
					// comparison.
					if (prop.Id == id)
					{
						currentProp = prop;
						break;
					}
				}
			}
			catch (System.Exception ex)
			{
				this.exceptionHandler.logException("An error occured when returning current property: " + ex.ToString());
			}
			return currentProp;
		}

		/// <summary>
		/// This method loads a date range out of a xml date.
		/// </summary>
		/// <param name="searchNode">The position of the range, defined by a xml node iterator.</param>
		/// <returns>The loaded date range.</returns>
		private DateRange createDateRange(XPathNodeIterator searchNode)
		{
			DateRange createdDateRange = null;
			try
			{
				// Only the first DateRange child of the entry is read; an entry without one gets a
				// null range.
				XPathNavigator navigator = searchNode.Current.CreateNavigator();
				XPathNodeIterator xpni = navigator.Select(cryptor.encryptText("DateRange"));
				if (xpni.MoveNext())
				{
					// create start date:
					String startDateString = this.decryptAttributeValue("startDate", xpni).ToString();
					DateTime startDate = DateTimeLocalisation.getDateTimeFromDatamodelString(startDateString);
					// create end date:
					String endDateString = this.decryptAttributeValue("endDate", xpni).ToString();
					DateTime endDate = DateTimeLocalisation.getDateTimeFromDatamodelString(endDateString);

					// createDateList is handed the iterator positioned on the DateRange node, so
					// the DateList is looked up beneath the range and not beneath the entry.
					createdDateRange = new DateRange(startDate,
																	 endDate,
																	 (Interval)Enum.Parse(typeof(Interval), this.decryptAttributeValue("interval", xpni).ToString(), true),
																	 this.createDateList(xpni),
																	 (DateRangeKind)Enum.Parse(typeof(DateRangeKind), this.decryptAttributeValue("kind", xpni).ToString(), true));
				}
			}
			catch (System.Exception ex)
			{
				this.exceptionHandler.logException("An error occured when creating a date range list: " + ex.ToString());
			}
			return createdDateRange;
		}

		/// <summary>
		/// This method creates a list of dates out of a xml date list.
		/// </summary>
		/// <param name="searchNode">The position of the date range, defined by a xml node iterator.</param>
		/// <returns>The loaded list of dates.</returns>
		private List<DateTime> createDateList(XPathNodeIterator searchNode)
		{
			List<DateTime> dateList = new List<DateTime>();
			try
			{
				XPathNavigator navigator = searchNode.Current.CreateNavigator();
				// Dates are returned in document order; a missing DateList gives an empty list
				// rather than null.
				XPathNodeIterator xpni = navigator.Select(cryptor.encryptText("DateList") + "/node()");
				while (xpni.MoveNext())
				{
					// create date:
					String dateString = this.decryptAttributeValue("date", xpni).ToString();
					DateTime date = DateTimeLocalisation.getDateTimeFromDatamodelString(dateString);
					dateList.Add(date);
				}
			}
			catch (System.Exception ex)
			{
				this.exceptionHandler.logException("An error occured when creating a date list: " + ex.ToString());
			}
			return dateList;
		}

		public override List<SingleEntry> loadSingleIncomeList(String accountId, DateTime startDate, DateTime endDate)
		{
			List<SingleEntry> income = new List<SingleEntry>();
			try
			{
				// Delegates to the shared month-walking loader with the income kind.
				income = this.loadSingleEntryList(accountId, EntryKind.Income, startDate, endDate);
			}
			catch (System.Exception ex)
			{
				this.exceptionHandler.logException("An error occured when loading a single income list: " + ex.ToString());
			}
			return income;
		}

		public override List<SingleEntry> loadSingleExpendituresList(String accountId, DateTime startDate, DateTime endDate)
		{
			List<SingleEntry> expenditures = new List<SingleEntry>();
			try
			{
				// Delegates to the shared month-walking loader with the expenditure kind.
				expenditures = this.loadSingleEntryList(accountId, EntryKind.Expenditure, startDate, endDate);
			}
			catch (System.Exception ex)
			{
				this.exceptionHandler.logException("An error occured when loading a single expenditures list: " + ex.ToString());
			}
			return expenditures;
		}

		/// <summary>
		/// Single entries are stored under Year and Month elements keyed by number, so only the
		/// month buckets covering the range are queried, followed by an exact date filter.
		/// </summary>
		private List<SingleEntry> loadSingleEntryList(String accountId, EntryKind kind, DateTime startDate, DateTime endDate)
		{
			List<SingleEntry> singleEntryList = new List<SingleEntry>();
			try
			{
				lock (_threadLock)
				{
					// Collects whole months first; the exact bounds are applied afterwards,
					// because a month bucket can hold dates outside the range.
					List<SingleEntry> singleEntryCheckList = new List<SingleEntry>();
					int startYear = startDate.Year;
					int startMonth = startDate.Month;
					int endYear = endDate.Year;
					int endMonth = endDate.Month;
					int currentEndMonth = 0;
					int iterationStartMonth = 0;
					this.moveNavigatorToRoot();
					this.currentWELTATRONavigator.MoveToChild(XPathNodeType.Element);
					// this step may get slow with a high amount of entries (e.g. 1.000.000).
					for (int i = startYear; i <= endYear; i++)
					{
						// For every year before the end year this value is at least 13 and is
						// capped to 12; only in the end year does it equal endMonth. Example: a
						// start in month 11 of year Y and an end in month 2 of year Y+1 query
						// months 11 and 12 of Y, then 1 and 2 of Y+1.
						currentEndMonth = endMonth + ((endYear - i) * 12);
						if (currentEndMonth > 12)
						{
							currentEndMonth = 12;
						}
						// get exact start month for the current year in the iteration (begin at january if current year is a year in the middle of the search range).
						iterationStartMonth = startMonth;
						// Only the first year starts at startMonth; every later year starts at
						// January. When start and end share a year, the loop runs from startMonth
						// to endMonth.
						if (startYear < endYear && i > startYear)
						{
							iterationStartMonth = 1;
						}
						// If the start lies after the end, the loops run zero times and an empty
						// list is returned.
						for (int j = iterationStartMonth; j <= currentEndMonth; j++)
						{
							// Year and month numbers are encrypted from their unpadded ToString
							// form, so stored numbers must use that exact text. The kind filter is
							// an exact match on the encrypted enum name.
							String selectionString = cryptor.encryptText("AccountList") + "/" + cryptor.encryptText("Account") + "[@" + cryptor.encryptText("id") + "='"
								+ cryptor.encryptText(accountId.ToString()) + "']/" + cryptor.encryptText("Entries") + "/" + cryptor.encryptText("SingleEntries") + "/"
								+ cryptor.encryptText("Year") + "[@" + cryptor.encryptText("number") + "='" + cryptor.encryptText(i.ToString()) + "']/"
								+ cryptor.encryptText("Month") + "[@" + cryptor.encryptText("number") + "='" + cryptor.encryptText(j.ToString()) + "']//" + cryptor.encryptText("SingleEntry")
								+ "[@" + cryptor.encryptText("kind") + "='" + cryptor.encryptText(kind.ToString()) + "']";
							XPathNodeIterator searchNode = this.currentWELTATRONavigator.Select(selectionString);
							while (searchNode.MoveNext())
							{
								// create creation date:
								String createDateString = this.decryptAttributeValue("creationDate", searchNode).ToString();
								DateTime creationDate = DateTimeLocalisation.getDateTimeFromDatamodelString(createDateString);
								// create date:
								String dateString = this.decryptAttributeValue("date", searchNode).ToString();
								DateTime date = DateTimeLocalisation.getDateTimeFromDatamodelString(dateString);
								DateTime updateDateTime = this.getUpdateDateTimeAttribute(searchNode);
								singleEntryCheckList.Add(new SingleEntry(accountId,
																		 createValueList(searchNode),
																		 (EntryKind)Enum.Parse(typeof(EntryKind), this.decryptAttributeValue("kind", searchNode).ToString(), true),
										 this.decryptAttributeValue("id", searchNode).ToString(),
										 creationDate, updateDateTime, date,
										 this.decryptAttributeValue("transferAccountId", searchNode).ToString(),
										 this.decryptAttributeValue("transferEntryId", searchNode).ToString(),
										 this.decryptAttributeValue("longitude", searchNode).ToString(),
										 this.decryptAttributeValue("latitude", searchNode).ToString(),
										 this.datamodel));
							}
						}
					}
					// Both bounds are inclusive and compare full DateTime values, including the
					// time of day.
					foreach (SingleEntry entry in singleEntryCheckList)
					{
						if (entry.Date >= startDate && entry.Date <= endDate)
						{
							singleEntryList.Add(entry);
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				this.exceptionHandler.logException("An error occured when loading a single entry list: " + ex.ToString());
			}
			return singleEntryList;
		}

		public override SingleEntry loadSingleEntryById(String accountId, String entryId)
		{
			SingleEntry singleEntryById = null;
			try
			{
				lock (_threadLock)
				{
					// This step seeks for the searched entry in the complete file, which may get slow
					// as soon as the file contains a very high amount of entries.
					this.moveNavigatorToRoot();
					this.currentWELTATRONavigator.MoveToChild(XPathNodeType.Element);
					// The entry is searched at any depth below SingleEntries by its encrypted id,
					// without narrowing by year or month.
					String selectionString = cryptor.encryptText("AccountList") + "/" + cryptor.encryptText("Account") + "[@" + cryptor.encryptText("id") + "='"
						+ cryptor.encryptText(accountId.ToString()) + "']/" + cryptor.encryptText("Entries") + "/" + cryptor.encryptText("SingleEntries") + "//"
						+ cryptor.encryptText("SingleEntry") + "[@" + cryptor.encryptText("id") + "='" + cryptor.encryptText(entryId.ToString()) + "']";
					XPathNodeIterator searchNode = this.currentWELTATRONavigator.Select(selectionString);
					while (searchNode.MoveNext())
					{
						// The decrypted id is checked again; there is no break, so if several
						// nodes match, the last one in document order wins.
						if (this.decryptAttributeValue("id", searchNode).ToString().Equals(entryId))
						{
							// create creation date:
							String createDateString = this.decryptAttributeValue("creationDate", searchNode).ToString();
							DateTime creationDate = DateTimeLocalisation.getDateTimeFromDatamodelString(createDateString);
							// create date:
							String dateString = this.decryptAttributeValue("date", searchNode).ToString();
							DateTime date = DateTimeLocalisation.getDateTimeFromDatamodelString(dateString);
							DateTime updateDateTime = this.getUpdateDateTimeAttribute(searchNode);
							singleEntryById = new SingleEntry(accountId,
								createValueList(searchNode),
								(EntryKind)Enum.Parse(typeof(EntryKind), this.decryptAttributeValue("kind", searchNode).ToString(), true),
								this.decryptAttributeValue("id", searchNode).ToString(),
								creationDate, updateDateTime, date,
								this.decryptAttributeValue("transferAccountId", searchNode).ToString(),
								this.decryptAttributeValue("transferEntryId", searchNode).ToString(),
								this.decryptAttributeValue("longitude", searchNode).ToString(),
								this.decryptAttributeValue("latitude", searchNode).ToString(),
								this.datamodel);
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				this.exceptionHandler.logException("An error occured when loadSingleEntryById(): " + ex.ToString());
			}
			// Null when nothing matched or an exception was logged.
			return singleEntryById;
		}

		/// <summary>
		/// This method returns all regular entries, that are stored with a update date after the given date.
		/// </summary>
		/// <param name="updateSince">The not-earlier date to return entries for.</param>
		/// <returns>the list of update regular entries. In case of an empty list: do not worry, this does not mean, that there where an error or such.</returns>
		public override List<RegularEntry> loadRegularEntriesUpdatedSince(DateTime updateSince, String accountId)
		{
			List<RegularEntry> updatedRegularEntries = new List<RegularEntry>();
			try
			{
				lock (_threadLock)
				{
					this.moveNavigatorToRoot();
					this.currentWELTATRONavigator.MoveToChild(XPathNodeType.Element);
					// Same selection as loadRegularEntries; the update-time filter is applied per
					// node in the loop.
					String selectionString = cryptor.encryptText("AccountList") + "/" + cryptor.encryptText("Account") + "[@" + cryptor.encryptText("id") + "='"
						+ cryptor.encryptText(accountId.ToString()) + "']/" + cryptor.encryptText("Entries") + "/" + cryptor.encryptText("RegularEntries") + "/node()";
					XPathNodeIterator searchNode = this.currentWELTATRONavigator.Select(selectionString);
					while (searchNode.MoveNext())
					{
						// The comparison is strict, so an entry whose update time equals
						// updateSince is not returned.
						if (searchNode.Current.Name.Equals(cryptor.encryptText("RegularEntry")) && this.getUpdateDateTimeAttribute(searchNode) > updateSince)
						{
							DateTime creationDate = DateTimeLocalisation.getDateTimeFromDatamodelString(this.decryptAttributeValue("creationDate", searchNode).ToString());
							// The update time is read a second time here rather than reused from
							// the filter above.
							DateTime updateDateTime = this.getUpdateDateTimeAttribute(searchNode);
							updatedRegularEntries.Add(new RegularEntry(accountId,
																	   createValueList(searchNode),
																	   (EntryKind)Enum.Parse(typeof(EntryKind), this.decryptAttributeValue("kind", searchNode).ToString(), true),
									   this.decryptAttributeValue("id", searchNode).ToString(),
									   creationDate, updateDateTime,
									   createDateRange(searchNode),
									   this.decryptAttributeValue("transferAccountId", searchNode).ToString(),
									   this.decryptAttributeValue("transferEntryId", searchNode).ToString(),
									   this.decryptAttributeValue("longitude", searchNode).ToString(),
									   this.decryptAttributeValue("latitude", searchNode).ToString(),
									   this.datamodel));
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				this.exceptionHandler.logException("An error occured when loadRegularEntriesUpdatedSince(): " + ex.ToString());
			}
			return updatedRegularEntries;
		}

		/// <summary>
		/// This method returns all single incomes, that are stored with a update date after the given date.
		/// </summary>
		/// <param name="updateSince">The not-earlier date to return entries for.</param>
		/// <returns>the list of update single income entries. In case of an empty list: do not worry, this does not mean, that there where an error or such.</returns>
		public override List<SingleEntry> loadSingleIncomeListUpdatedSince(DateTime updateSince, String accountId)
		{
			// The shared loader takes the account id first and the kind second, in a different
			// order from this method's own parameters.
			return this.loadSingleEntryListUpdatedSince(accountId, EntryKind.Income, updateSince);
		}

		/// <summary>
		/// This method returns all single expenditures, that are stored with a update date after the given date.
		/// </summary>
		/// <param name="updateSince">The not-earlier date to return entries for.</param>
		/// <returns>the list of update single expenditure entries. In case of an empty list: do not worry, this does not mean, that there where an error or such.</returns>
		public override List<SingleEntry> loadSingleExpendituresListUpdatedSince(DateTime updateSince, String accountId)
		{
			// Same delegation as the income variant, with the expenditure kind.
			return this.loadSingleEntryListUpdatedSince(accountId, EntryKind.Expenditure, updateSince);
		}
		#endregion public_methods
	}
}
