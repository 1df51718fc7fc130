/*
 * Builds a complete sample job graph: two companies and two people, a job with customer and site
 * contacts, two vendors, two buildings, and price layers for every building, mezzanine and vendor.
 * Every amount comes from floor area through fixed per-layer and per-vendor factors. Create has to
 * add the buildings before it builds any quote, because CreateQuote reads each building's
 * per-vendor layers and indexes them by the same Vendor objects. Each Create call makes entirely
 * new objects, so two calls share nothing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MBD.Data;
using MBD.Data.Business;

namespace DORVERIO.Host
{
    /// <summary>
    /// The example host's sample job: two buildings of different sizes, the first with a
    /// mezzanine; two vendors with design files; a quote of four price layers (cost, markup, cost,
    /// markup) for the job, each vendor and each building; and the people around it.
    /// </summary>
    public class SampleJob
    {
        /// <summary>
        /// Each price layer is the base cost times its factor: cost, markup, cost, markup.
        /// </summary>
        private static readonly decimal[] LayerFactors = { 1m, 0.20m, 0.05m, 0.15m };
        /// <summary>
        /// Runs parallel to LayerFactors, index by index. A null entry marks a cost layer. A
        /// non-null entry marks a markup layer: that layer gets a BuildingMarkup in CreateLayers
        /// and a discount, tax and deposit in CreateQuote. Entries 1 and 3 are also reused as the
        /// companies' and people's job markups.
        /// </summary>
        private static readonly JobMarkup[] LayerMarkups =
        {
            null,
            new JobMarkup { DepositFraction = 0.10, DiscountFraction = 0.02, TaxFraction = 0 },
            null,
            new JobMarkup { DepositFraction = 0.25, DiscountFraction = 0.03, TaxFraction = 0.0825 }
        };
        /// <summary>
        /// 600 square feet, matching the "20' x 30'" written into each MEZZ.OUT. Only the vendor
        /// factor scales it; building size does not.
        /// </summary>
        private const double MezzanineArea = 20 * 30;

        public Job Job { get; private set; }
        public PersonnelT Administrator { get; private set; }
        public PersonnelT SalesPerson { get; private set; }

        public static SampleJob Create()
        {
            // Has no Parent, so this is the root company that employs the administrator.
            CompanyT rootCompany = new CompanyT
            {
                Name = "Example Steel Structures",
                Type = CompanyType.DealerReseller,
                OutgoingJobMarkup = LayerMarkups[1],
                OutgoingBuildingMarkup = BuildingMarkup(),
                PersonnelOutgoingJobMarkup = LayerMarkups[1]
            };
            // Its Parent links it under the root company; it employs the sales person.
            CompanyT dealer = new CompanyT
            {
                Name = "Prairie Buildings LLC",
                Type = CompanyType.Dealer,
                Parent = rootCompany,
                IncomingJobMarkup = LayerMarkups[1],
                IncomingBuildingMarkup = BuildingMarkup(),
                OutgoingJobMarkup = LayerMarkups[3],
                PersonnelIncomingBuildingMarkup = BuildingMarkup()
            };
            PersonnelT administrator = new PersonnelT { FullName = "Alice Admin", Employer = rootCompany, IsAdministrator = true };
            PersonnelT salesPerson = new PersonnelT
            {
                FullName = "Sam Sales",
                Employer = dealer,
                Email = "sam@prairie.example",
                IncomingJobMarkup = LayerMarkups[1],
                OutgoingJobMarkup = LayerMarkups[3],
                OutgoingBuildingMarkup = BuildingMarkup()
            };

            Job job = new Job
            {
                JobNumber = "24017",
                Revision = 2,
                ProjectName = "Riverside Storage Hall",
                JobStatus = JobStatus.SavePricing,
                CreateDate = new DateTime(2026, 11, 2, 15, 0, 0, DateTimeKind.Utc),
                ValidStart = new DateTime(2026, 12, 1, 9, 30, 0, DateTimeKind.Utc),
                DrawingCertification = DrawingCertification.SealedFromEngineer,
                SalesPerson = salesPerson,
                Customer = new Person
                {
                    FullName = "Dana Whitfield",
                    CompanyName = "Whitfield Farms",
                    Address = new Address { AddressLine1 = "12 Mill Lane", City = "Austin", State = "TX", ZipCode = "78701", County = "Travis", Country = "USA" },
                    Email = "dana@whitfield.example",
                    PhoneText = "512-555-0100",
                    MobilePhone = "512-555-0101",
                    Fax = "512-555-0102"
                },
                SitePerson = new Person
                {
                    FullName = "Luis Romero",
                    Address = new Address { AddressLine1 = "800 River Road", City = "Bastrop", State = "TX", ZipCode = "78602", County = "Bastrop", Country = "USA" },
                    Phone = "512-555-0199"
                },
                JobData = new JobData
                {
                    DeliveryAddress = new Address { AddressLine1 = "4 Depot Street", City = "Bastrop", State = "TX", ZipCode = "78602", County = "Bastrop", Country = "USA" }
                }
            };

            Vendor northSteel = new Vendor { Name = "North Steel" };
            Vendor loneStar = new Vendor { Name = "Lone Star Metals" };
            // Lone Star's areas, and so all of its prices, come out 6% above North Steel's. The
            // keys are the Vendor objects themselves, so later lookups must use these same
            // instances.
            Dictionary<Vendor, decimal> vendorFactors = new Dictionary<Vendor, decimal> { { northSteel, 1m }, { loneStar, 1.06m } };
            // North Steel is also the vendor that job.JobQuote is computed for.
            job.CurrentVendor = northSteel;

            // A 40 by 60 building with a 14 eave height and one mezzanine, followed by a 50 by 100
            // building without one. Only the first building has mezzanine prices.
            job.Buildings.Add(CreateBuilding(job, vendorFactors, 40, 60, 14, 1, FrameColor.Gray, FrameColor.Galvanized, true, 5));
            job.Buildings.Add(CreateBuilding(job, vendorFactors, 50, 100, 16.5, 0, FrameColor.Red, FrameColor.Red, false, 0));

            foreach (Vendor vendor in vendorFactors.Keys)
            {
                // Each vendor gets its own quote, keyed by the same Vendor instance.
                job.VendorJobQuoteDictionary.Add(vendor, CreateQuote(job, vendor));
            }
            // A second, separately built quote with the same values as North Steel's dictionary
            // entry, not the same object.
            job.JobQuote = CreateQuote(job, northSteel);

            return new SampleJob { Job = job, Administrator = administrator, SalesPerson = salesPerson };
        }

        /// <summary>
        /// Builds one building's own four layers from width times length. It then adds four layers
        /// per vendor from that area times the vendor factor, and mezzanine layers for each
        /// mezzanine. For example, 40 by 60 gives 2400, and 2544 for Lone Star.
        /// </summary>
        private static JobBuilding CreateBuilding(Job job, Dictionary<Vendor, decimal> vendorFactors, double width, double length,
            double eaveHeight, int mezzanineCount, FrameColor primaryColor, FrameColor secondaryColor, bool hasSheetNotch, double purlinSpacing)
        {
            JobBuilding jobBuilding = new JobBuilding
            {
                Building = new Building
                {
                    Width = width,
                    Length = length,
                    FrontWall = new Wall { EaveHeight = eaveHeight },
                    PrimaryFramesColor = primaryColor,
                    SecondaryFramesColor = secondaryColor,
                    HasSheetNotch = hasSheetNotch,
                    PurlinSpacing = purlinSpacing
                },
                BuildingMaterials = new BuildingMaterials()
            };
            // Adds as many Mezzanine objects as the per-vendor mezzanine price sets built below,
            // so index m means the same mezzanine in both lists.
            for (int m = 0; m < mezzanineCount; m++)
            {
                jobBuilding.Building.Mezzanines.Add(new Mezzanine());
            }

            jobBuilding.BuildingPricesLayers.AddRange(CreateLayers(width * length));
            // The file texts read layer 0, the full base-cost layer. That layer already has its
            // totals because CreateLayers recalculated it.
            jobBuilding.DesignDirectory = CreateDesignDirectory(job, jobBuilding, "own design", jobBuilding.BuildingPricesLayers[0]);

            foreach (KeyValuePair<Vendor, decimal> vendorFactor in vendorFactors)
            {
                JobBuildingVendorPrices vendorPrices = new JobBuildingVendorPrices { BuildingMaterials = new BuildingMaterials() };
                // For example, 50 by 100 at Lone Star's 1.06 gives an area of 5300.
                vendorPrices.BuildingPricesLayers.AddRange(CreateLayers(width * length * (double)vendorFactor.Value));
                vendorPrices.DesignDirectory = CreateDesignDirectory(job, jobBuilding, vendorFactor.Key.Name, vendorPrices.BuildingPricesLayers[0]);
                for (int m = 0; m < mezzanineCount; m++)
                {
                    JobMezzanineVendorPrices mezzaninePrices = new JobMezzanineVendorPrices { BuildingMaterials = new BuildingMaterials() };
                    // At Lone Star's factor, 600 times 1.06 gives 636.
                    mezzaninePrices.BuildingPricesLayers.AddRange(CreateLayers(MezzanineArea * (double)vendorFactor.Value));
                    mezzaninePrices.DesignDirectory = new FileNode("Mezzanine design", true);
                    // Mezzanines are numbered from 1 in the text, and the total comes from the
                    // mezzanine's layer 0.
                    mezzaninePrices.DesignDirectory.Children.Add(TextFile("MEZZ.OUT", "MEZZANINE " + (m + 1) + " 20' x 30'\r\nTOTAL " +
                        mezzaninePrices.BuildingPricesLayers[0].Total.ToString("0.00") + "\r\n"));
                    vendorPrices.JobMezzanineVendorPricesCollection.Add(mezzaninePrices);
                }
                // Dictionary.Add throws on a repeated key. Each vendor appears once in
                // vendorFactors, so each building gets exactly one entry per vendor.
                jobBuilding.VendorBuildingPricesDictionary.Add(vendorFactor.Key, vendorPrices);
            }
            return jobBuilding;
        }

        /// <summary>
        /// A design directory whose files are written from the building and its base prices.
        /// </summary>
        private static FileNode CreateDesignDirectory(Job job, JobBuilding jobBuilding, string designer, BuildingPrices basePrices)
        {
            FileNode directory = new FileNode("Design", true);
            // GetComputedDisplayName reads Width, Length and FrontWall.EaveHeight, so Building
            // must be fully set before this call. BuildingMaterialsTotal must already have been
            // recalculated, or the file would show zero.
            directory.Children.Add(TextFile("BOM.OUT", "BILL OF MATERIALS, JOB " + job.JobNumber + " (" + designer + ")\r\nBUILDING " +
                jobBuilding.GetComputedDisplayName() + "\r\nFRAMES " + basePrices.Frames.ToString("0.00") + "\r\nMATERIALS TOTAL " +
                basePrices.BuildingMaterialsTotal.ToString("0.00") + "\r\n"));
            directory.Children.Add(TextFile("FRAME.OUT", "FRAMES AT 25' BAYS, WIDTH " + jobBuilding.Building.Width + "'\r\n"));
            directory.Children.Add(TextFile("DESIGN.LOG", "DESIGN RUN COMPLETED FOR " + designer + "\r\n"));
            return directory;
        }

        private static FileNode TextFile(string name, string text)
        {
            // The file content is the UTF-8 bytes of the text.
            return new FileNode(name, Encoding.UTF8.GetBytes(text));
        }

        /// <summary>
        /// The four price layers of an area, from its base cost per square foot.
        /// </summary>
        private static List<BuildingPrices> CreateLayers(double area)
        {
            // For layer i, a is area times LayerFactors[i], and each line item is a times its
            // rate, rounded to 2 places. For example, 2400 square feet gives Frames 7440.00 in
            // layer 0 and 1488.00 in layer 1, where a is 480.
            List<BuildingPrices> layers = new List<BuildingPrices>();
            for (int i = 0; i < LayerFactors.Length; i++)
            {
                decimal a = (decimal)area * LayerFactors[i];
                BuildingPrices prices = new BuildingPrices
                {
                    BuildingOptionPrices = new BuildingOptionPrices(),
                    BuildingMarkup = LayerMarkups[i] != null ? BuildingMarkup() : null,
                    Frames = Math.Round(a * 3.10m, 2),
                    JambsAndHeaders = Math.Round(a * 0.22m, 2),
                    PurlinsGirtsAndEaveStruts = Math.Round(a * 1.45m, 2),
                    WallSheeting = Math.Round(a * 1.05m, 2),
                    RoofSheeting = Math.Round(a * 1.20m, 2),
                    ConnectionPlates = Math.Round(a * 0.18m, 2),
                    Angles = Math.Round(a * 0.09m, 2),
                    Trim = Math.Round(a * 0.31m, 2),
                    Hardware = Math.Round(a * 0.07m, 2),
                    Fasteners = Math.Round(a * 0.12m, 2),
                    WallInsulation = Math.Round(a * 0.40m, 2),
                    RoofInsulation = Math.Round(a * 0.45m, 2),
                    WallInsulation2 = Math.Round(a * 0.05m, 2),
                    RoofInsulation2 = Math.Round(a * 0.06m, 2),
                    WallLiner = Math.Round(a * 0.30m, 2),
                    RoofLiner = Math.Round(a * 0.35m, 2),
                    GuttersAndDownSpouts = Math.Round(a * 0.16m, 2),
                    PrimaryFramesGalvanized = Math.Round(a * 0.50m, 2),
                    SecondaryFramesGalvanized = Math.Round(a * 0.25m, 2),
                    Doors = Math.Round(a * 0.60m, 2),
                    AdminFees = Math.Round(a * 0.04m, 2),
                    EngineeringFees = Math.Round(a * 0.20m, 2),
                    DetailingFees = Math.Round(a * 0.10m, 2),
                    FoundationPlansFees = Math.Round(a * 0.05m, 2),
                    ComplexDesignFees = Math.Round(a * 0.03m, 2)
                };
                // This call must come after every line item is set; otherwise Total and
                // BuildingMaterialsTotal stay 0. The material rates sum to 10.31 and doors plus
                // fees to 1.02. For 2400 square feet, layer 0 therefore gives materials 24744.00
                // and a total of 27192.00.
                prices.RecalculateBuildingMaterialsTotal();
                layers.Add(prices);
            }
            return layers;
        }

        /// <summary>
        /// The job price layers for a vendor: its building and mezzanine totals plus the job's
        /// own items, then discount, shipping and tax as the layer's markup gives them.
        /// </summary>
        private static JobQuote CreateQuote(Job job, Vendor vendor)
        {
            // For each layer, sums the vendor's building and mezzanine totals and adds the job's
            // own items scaled by that layer's factor. Markup layers then get a discount and tax,
            // and a deposit on the grand total. Cost layers leave those three at 0.
            JobQuote quote = new JobQuote();
            for (int i = 0; i < LayerFactors.Length; i++)
            {
                decimal buildingsTotal = 0;
                foreach (JobBuilding jobBuilding in job.Buildings)
                {
                    // Indexing throws KeyNotFoundException if a building has no entry for this
                    // vendor. CreateBuilding gives every building an entry for each vendor in
                    // vendorFactors.
                    JobBuildingVendorPrices vendorPrices = jobBuilding.VendorBuildingPricesDictionary[vendor];
                    buildingsTotal += vendorPrices.BuildingPricesLayers[i].Total;
                    foreach (JobMezzanineVendorPrices mezzaninePrices in vendorPrices.JobMezzanineVendorPricesCollection)
                    {
                        buildingsTotal += mezzaninePrices.BuildingPricesLayers[i].Total;
                    }
                }
                decimal f = LayerFactors[i];
                JobMarkup markup = LayerMarkups[i];
                JobPrices prices = new JobPrices
                {
                    JobMarkup = markup,
                    Accessories = 850 * f,
                    LineItems = 400 * f,
                    ExtraItems = 250 * f,
                    FeesDiscount = 50 * f,
                    BuildingShipping = 1800 * f,
                    InsulationShipping = 300 * f
                };
                // The fixed items add (850 + 400 + 250 − 50) × f, which is 1450 in layer 0 and 290
                // in layer 1.
                prices.Total = buildingsTotal + prices.Accessories + prices.LineItems + prices.ExtraItems - prices.FeesDiscount;
                if (markup != null)
                {
                    // Tax is charged on the already discounted total. In layer 1 TaxFraction is 0,
                    // so Tax is 0. In layer 3, a Total of 10000 gives a discount of 300 and tax of
                    // 9700 × 0.0825 = 800.25.
                    prices.Discount = Math.Round(prices.Total * (decimal)markup.DiscountFraction, 2);
                    prices.Tax = Math.Round((prices.Total - prices.Discount) * (decimal)markup.TaxFraction, 2);
                }
                // Continuing the layer 3 example, shipping is (1800 + 300) × 0.15 = 315, so the
                // result is 10000 − 300 + 315 + 800.25 = 10815.25.
                prices.TotalWithDiscountAndShippingAndTax = prices.Total - prices.Discount + prices.BuildingShipping + prices.InsulationShipping + prices.Tax;
                if (markup != null)
                {
                    // The deposit is taken from the grand total, so it runs after that line. In
                    // the example, 25% of 10815.25 is 2703.8125, rounded to 2703.81.
                    prices.Deposit = Math.Round(prices.TotalWithDiscountAndShippingAndTax * (decimal)markup.DepositFraction, 2);
                }
                quote.JobPricesLayers.Add(prices);
            }
            return quote;
        }

        /// <summary>
        /// Returns a new instance on every call, so no two companies, people or layers share one
        /// object. The three Min thresholds rise while their factors fall.
        /// </summary>
        private static BuildingMarkup BuildingMarkup()
        {
            return new BuildingMarkup
            {
                MarkupReductions = new MarkupReductions { Min1 = 1500, Factor1 = 0.95m, Min2 = 5000, Factor2 = 0.90m, Min3 = 20000, Factor3 = 0.85m }
            };
        }
    }
}
