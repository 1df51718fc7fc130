// Stand-in for the host client's data model (MBD.Data.Business), which can't be had: the job,
// its buildings, people, companies and prices, with only the members the plug-in and the example
// host use. Amounts are computed from the data; nothing here is the host's own code.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using MBD.Data;
using MBD.Units;

namespace MBD.Data.Business
{
    public enum JobStatus { Created, Quoted, SavePricing }

    public enum CompanyType { Dealer, DealerReseller, PrivateContractor }

    public enum FrameColor { Gray, GrayPrimed, Galvanized, Red }

    public enum DrawingCertification { None, SignedFromEngineer, SealedFromEngineer }

    public enum JobVariableId
    {
        None,
        [Description("Wind speed (mph)")]
        WindSpeed,
        [Description("Ground snow load (psf)")]
        SnowLoad,
        [Description("Building code")]
        BuildingCode
    }

    [Serializable]
    public class Job
    {
        [field: NonSerialized]
        public event EventHandler JobCompanyVarOverridesChanged;

        public Guid Id { get; set; } = Guid.NewGuid();
        public Guid LogicalId { get; set; } = Guid.NewGuid();
        public string JobNumber { get; set; }
        public int Revision { get; set; }
        public string ProjectName { get; set; }
        public string EffectiveProjectName { get { return string.IsNullOrEmpty(ProjectName) ? JobNumber : ProjectName; } }
        public JobStatus JobStatus { get; set; }
        public bool Locked { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime ValidStart { get; set; }
        public Person Customer { get; set; }
        public Person SitePerson { get; set; }
        public PersonnelT SalesPerson { get; set; }
        public JobData JobData { get; set; }
        public DrawingCertification DrawingCertification { get; set; }
        public Vendor CurrentVendor { get; set; }
        public JobQuote JobQuote { get; set; }
        public Dictionary<Vendor, JobQuote> VendorJobQuoteDictionary { get; } = new Dictionary<Vendor, JobQuote>();
        public List<JobBuilding> Buildings { get; } = new List<JobBuilding>();
        public BomSheet BomSheet { get; set; }
        public JobCompanyInfoCollection JobCompanyInfoCollection { get; } = new JobCompanyInfoCollection();

        /// <summary>
        /// All buildings, with all mezzanines or none.
        /// </summary>
        public List<BuildingPrices> GetAccumulatedBuildingsPricesLayers(Vendor vendor, bool includeBuildingPrice, bool includeMezzanines)
        {
            return GetAccumulatedBuildingsPricesLayers(vendor, includeBuildingPrice, -2, includeMezzanines ? -2 : -1);
        }

        /// <summary>
        /// One BuildingPrices per job price layer, summing the chosen buildings and mezzanines
        /// (-2 all, -1 none, else that index). A building's own layers are taken where it has no
        /// prices for the vendor.
        /// </summary>
        public List<BuildingPrices> GetAccumulatedBuildingsPricesLayers(Vendor vendor, bool includeBuildingPrice, int buildingIndex, int mezzanineIndex)
        {
            List<BuildingPrices> result = new List<BuildingPrices>();
            for (int layer = 0; layer < JobQuote.JobPricesLayers.Count; layer++)
            {
                BuildingPrices sum = new BuildingPrices();
                for (int b = 0; b < Buildings.Count; b++)
                {
                    if (buildingIndex != -2 && buildingIndex != b)
                        continue;
                    JobBuilding jobBuilding = Buildings[b];
                    JobBuildingVendorPrices vendorPrices = jobBuilding.GetVendorPrices(vendor);
                    if (includeBuildingPrice)
                        sum += (vendorPrices != null ? vendorPrices.BuildingPricesLayers : jobBuilding.BuildingPricesLayers)[layer];
                    if (vendorPrices == null)
                        continue;
                    for (int m = 0; m < vendorPrices.JobMezzanineVendorPricesCollection.Count; m++)
                    {
                        if (mezzanineIndex == -2 || mezzanineIndex == m)
                            sum += vendorPrices.JobMezzanineVendorPricesCollection[m].BuildingPricesLayers[layer];
                    }
                }
                result.Add(sum);
            }
            return result;
        }

        public void NotifyJobCompanyVarOverridesChanged()
        {
            EventHandler handler = JobCompanyVarOverridesChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }

    [Serializable]
    public class JobData
    {
        public Address DeliveryAddress { get; set; }
    }

    [Serializable]
    public class JobBuilding
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public Building Building { get; set; }
        public FileNode DesignDirectory { get; set; }
        public BuildingMaterials BuildingMaterials { get; set; }
        public BuildingPricesCollection BuildingPricesLayers { get; } = new BuildingPricesCollection();
        public Dictionary<Vendor, JobBuildingVendorPrices> VendorBuildingPricesDictionary { get; } = new Dictionary<Vendor, JobBuildingVendorPrices>();

        /// <summary>
        /// Width x length x front-wall eave height, e.g. "40' x 60' x 14'".
        /// </summary>
        public string GetComputedDisplayName()
        {
            DistanceUnitConverter converter = new DistanceUnitConverter();
            return string.Format("{0} x {1} x {2}", converter.ToTargetUnitShortString(Building.Width),
                converter.ToTargetUnitShortString(Building.Length), converter.ToTargetUnitShortString(Building.FrontWall.EaveHeight));
        }

        /// <summary>
        /// The building's prices for that vendor, matched by logical id, or null.
        /// </summary>
        internal JobBuildingVendorPrices GetVendorPrices(Vendor vendor)
        {
            foreach (KeyValuePair<Vendor, JobBuildingVendorPrices> entry in VendorBuildingPricesDictionary)
            {
                if (Vendor.AreLogicalIdsEqual(entry.Key, vendor))
                    return entry.Value;
            }
            return null;
        }
    }

    [Serializable]
    public class Building
    {
        public double Width { get; set; }
        public double Length { get; set; }
        public Wall FrontWall { get; set; }
        public bool HasSheetNotch { get; set; }
        public FrameColor PrimaryFramesColor { get; set; }
        public FrameColor SecondaryFramesColor { get; set; }
        public double PurlinSpacing { get; set; }
        public List<Mezzanine> Mezzanines { get; } = new List<Mezzanine>();
    }

    [Serializable]
    public class Wall
    {
        public double EaveHeight { get; set; }
    }

    [Serializable]
    public class Mezzanine
    {
    }

    [Serializable]
    public class Address
    {
        public string AddressLine1 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string ZipCode { get; set; }
        public string County { get; set; }
        public string Country { get; set; }
    }

    [Serializable]
    public class Person
    {
        public string FullName { get; set; }
        public string CompanyName { get; set; }
        public Address Address { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string PhoneText { get; set; }
        public string MobilePhone { get; set; }
        public string Fax { get; set; }
    }

    [Serializable]
    public class PersonnelT : Person
    {
        public CompanyT Employer { get; set; }
        public bool IsAdministrator { get; set; }
        public JobMarkup IncomingJobMarkup { get; set; }
        public BuildingMarkup IncomingBuildingMarkup { get; set; }
        public JobMarkup OutgoingJobMarkup { get; set; }
        public BuildingMarkup OutgoingBuildingMarkup { get; set; }
    }

    [Serializable]
    public class CompanyT
    {
        public string Name { get; set; }
        public CompanyType Type { get; set; }
        public CompanyT Parent { get; set; }
        public bool IsRootCompany { get { return Parent == null; } }
        public JobMarkup IncomingJobMarkup { get; set; }
        public BuildingMarkup IncomingBuildingMarkup { get; set; }
        public JobMarkup OutgoingJobMarkup { get; set; }
        public BuildingMarkup OutgoingBuildingMarkup { get; set; }
        public JobMarkup PersonnelIncomingJobMarkup { get; set; }
        public BuildingMarkup PersonnelIncomingBuildingMarkup { get; set; }
        public JobMarkup PersonnelOutgoingJobMarkup { get; set; }
        public BuildingMarkup PersonnelOutgoingBuildingMarkup { get; set; }
    }

    [Serializable]
    public class Vendor
    {
        public Guid LogicalId { get; set; } = Guid.NewGuid();
        public string Name { get; set; }

        public static bool AreLogicalIdsEqual(Vendor a, Vendor b)
        {
            return a != null && b != null && a.LogicalId == b.LogicalId;
        }

        public override string ToString()
        {
            return Name;
        }
    }

    [Serializable]
    public class JobQuote
    {
        public JobPricesCollection JobPricesLayers { get; } = new JobPricesCollection();
    }

    [Serializable]
    public class JobPricesCollection : List<JobPrices>
    {
    }

    [Serializable]
    public class BuildingPricesCollection : List<BuildingPrices>
    {
    }

    [Serializable]
    public class JobMarkup
    {
        public double DepositFraction { get; set; }
        public double DiscountFraction { get; set; }
        public double TaxFraction { get; set; }
    }

    [Serializable]
    public class BuildingMarkup
    {
        public MarkupReductions MarkupReductions { get; set; }
    }

    [Serializable]
    public class MarkupReductions
    {
        public decimal Min1 { get; set; }
        public decimal Factor1 { get; set; }
        public decimal Min2 { get; set; }
        public decimal Factor2 { get; set; }
        public decimal Min3 { get; set; }
        public decimal Factor3 { get; set; }
    }

    /// <summary>
    /// One price layer of the job: a cost layer, or a markup layer when JobMarkup is set.
    /// </summary>
    [Serializable]
    public class JobPrices : ICloneable
    {
        public JobMarkup JobMarkup { get; set; }
        public decimal Total { get; set; }
        public decimal Deposit { get; set; }
        public decimal Tax { get; set; }
        public decimal BuildingShipping { get; set; }
        public decimal InsulationShipping { get; set; }
        public decimal Discount { get; set; }
        public decimal TotalWithDiscountAndShippingAndTax { get; set; }
        public decimal ExtraItems { get; set; }
        public decimal FeesDiscount { get; set; }
        public decimal Accessories { get; set; }
        public decimal LineItems { get; set; }

        public static JobPrices operator +(JobPrices a, JobPrices b)
        {
            return Amounts.Sum(a, b);
        }

        public object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>
        /// The markup and the deposit are the layer's own, not sums.
        /// </summary>
        public void OverrideSpecialFields(JobPrices layer)
        {
            JobMarkup = layer.JobMarkup;
            Deposit = layer.Deposit;
        }
    }

    [Serializable]
    public class BuildingPrices : ICloneable
    {
        public BuildingMarkup BuildingMarkup { get; set; }
        public BuildingOptionPrices BuildingOptionPrices { get; set; }
        public decimal Total { get; set; }
        public decimal BuildingMaterialsTotal { get; set; }
        public decimal Doors { get; set; }
        public decimal Frames { get; set; }
        public decimal JambsAndHeaders { get; set; }
        public decimal PurlinsGirtsAndEaveStruts { get; set; }
        public decimal WallSheeting { get; set; }
        public decimal RoofSheeting { get; set; }
        public decimal ConnectionPlates { get; set; }
        public decimal Angles { get; set; }
        public decimal Trim { get; set; }
        public decimal Hardware { get; set; }
        public decimal Fasteners { get; set; }
        public decimal WallInsulation { get; set; }
        public decimal RoofInsulation { get; set; }
        public decimal WallInsulation2 { get; set; }
        public decimal RoofInsulation2 { get; set; }
        public decimal WallLiner { get; set; }
        public decimal RoofLiner { get; set; }
        public decimal GuttersAndDownSpouts { get; set; }
        public decimal PrimaryFramesGalvanized { get; set; }
        public decimal SecondaryFramesGalvanized { get; set; }
        public decimal AdminFees { get; set; }
        public decimal EngineeringFees { get; set; }
        public decimal DetailingFees { get; set; }
        public decimal FoundationPlansFees { get; set; }
        public decimal ComplexDesignFees { get; set; }

        public static BuildingPrices operator +(BuildingPrices a, BuildingPrices b)
        {
            return Amounts.Sum(a, b);
        }

        public object Clone()
        {
            return MemberwiseClone();
        }

        public void RecalculateBuildingMaterialsTotal()
        {
            BuildingMaterialsTotal = Frames + JambsAndHeaders + PurlinsGirtsAndEaveStruts + WallSheeting + RoofSheeting +
                ConnectionPlates + Angles + Trim + Hardware + Fasteners + PrimaryFramesGalvanized + SecondaryFramesGalvanized +
                WallInsulation + RoofInsulation + WallInsulation2 + RoofInsulation2 + WallLiner + RoofLiner + GuttersAndDownSpouts;
            Total = BuildingMaterialsTotal + Doors + AdminFees + EngineeringFees + DetailingFees + FoundationPlansFees + ComplexDesignFees;
        }

        public decimal GetInsulationTotal()
        {
            return WallInsulation + RoofInsulation;
        }

        public decimal GetOldInsulationTotal()
        {
            return WallInsulation2 + RoofInsulation2;
        }
    }

    internal static class Amounts
    {
        /// <summary>
        /// A new object whose every decimal property is the sum of a's and b's.
        /// </summary>
        internal static T Sum<T>(T a, T b) where T : new()
        {
            T result = new T();
            foreach (System.Reflection.PropertyInfo property in typeof(T).GetProperties())
            {
                if (property.PropertyType == typeof(decimal))
                    property.SetValue(result, (decimal)property.GetValue(a) + (decimal)property.GetValue(b));
            }
            return result;
        }
    }

    [Serializable]
    public class BuildingOptionPrices
    {
    }

    [Serializable]
    public class BuildingMaterials
    {
    }

    [Serializable]
    public class JobBuildingVendorPrices
    {
        public FileNode DesignDirectory { get; set; }
        public BuildingMaterials BuildingMaterials { get; set; }
        public BuildingPricesCollection BuildingPricesLayers { get; } = new BuildingPricesCollection();
        public List<JobMezzanineVendorPrices> JobMezzanineVendorPricesCollection { get; } = new List<JobMezzanineVendorPrices>();
    }

    [Serializable]
    public class JobMezzanineVendorPrices
    {
        public FileNode DesignDirectory { get; set; }
        public BuildingMaterials BuildingMaterials { get; set; }
        public BuildingPricesCollection BuildingPricesLayers { get; } = new BuildingPricesCollection();
    }

    [Serializable]
    public class BomSheet
    {
        public decimal DoorsCost { get; set; }
        public decimal TrueEngineeringCost { get; set; }
    }

    [Serializable]
    public class JobExport
    {
        public Guid JobLogicalId { get; set; }
        public DateTime ExportDate { get; set; }
        public string Description { get; set; }
        public string ExporterName { get; set; }
        public string ExportLocation { get; set; }
    }

    [Serializable]
    public class JobCompanyInfo
    {
        public JobCompanyInfo(CompanyT company)
        {
            Company = company;
        }

        public CompanyT Company { get; }
        public JobCompanyVarOverrideCollection JobCompanyVarOverrides { get; } = new JobCompanyVarOverrideCollection();
    }

    /// <summary>
    /// The job's per-company information, keyed by company.
    /// </summary>
    [Serializable]
    public class JobCompanyInfoCollection : Dictionary<CompanyT, JobCompanyInfo>
    {
        public JobCompanyInfoCollection()
        {
        }

        protected JobCompanyInfoCollection(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public void Add(JobCompanyInfo info)
        {
            Add(info.Company, info);
        }
    }

    [Serializable]
    public class JobCompanyVarOverrideCollection : Dictionary<JobVariableId, string>
    {
        public JobCompanyVarOverrideCollection()
        {
        }

        protected JobCompanyVarOverrideCollection(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public object GraphClone(GraphCloneContext context)
        {
            JobCompanyVarOverrideCollection copy = new JobCompanyVarOverrideCollection();
            foreach (KeyValuePair<JobVariableId, string> entry in this)
                copy.Add(entry.Key, entry.Value);
            return copy;
        }
    }

    public class UserServerData
    {
    }
}

namespace MBD.Data.Business.Prices
{
    [Serializable]
    public class JobAccounting
    {
        public string JobNumber { get; set; }
    }
}
