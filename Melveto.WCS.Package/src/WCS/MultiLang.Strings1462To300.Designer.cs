namespace WCS {
    internal partial class MultiLang {
        
        internal static string _1462 {
            get {
                return ResourceManager.GetString("_1462", resourceCulture);
            }
        }
        
        internal static string _1463 {
            get {
                return ResourceManager.GetString("_1463", resourceCulture);
            }
        }
        
        internal static string _1464 {
            get {
                return ResourceManager.GetString("_1464", resourceCulture);
            }
        }
        
        internal static string _1465 {
            get {
                return ResourceManager.GetString("_1465", resourceCulture);
            }
        }
        
        internal static string _1466 {
            get {
                return ResourceManager.GetString("_1466", resourceCulture);
            }
        }
        
        internal static string _1467 {
            get {
                return ResourceManager.GetString("_1467", resourceCulture);
            }
        }
        
        internal static string _1468 {
            get {
                return ResourceManager.GetString("_1468", resourceCulture);
            }
        }
        
        internal static string _1469 {
            get {
                return ResourceManager.GetString("_1469", resourceCulture);
            }
        }
        
        internal static string _147 {
            get {
                return ResourceManager.GetString("_147", resourceCulture);
            }
        }
        
        internal static string _1470 {
            get {
                return ResourceManager.GetString("_1470", resourceCulture);
            }
        }
        
        internal static string _1471 {
            get {
                return ResourceManager.GetString("_1471", resourceCulture);
            }
        }
        
        internal static string _1472 {
            get {
                return ResourceManager.GetString("_1472", resourceCulture);
            }
        }
        
        internal static string _1473 {
            get {
                return ResourceManager.GetString("_1473", resourceCulture);
            }
        }
        
        internal static string _1474 {
            get {
                return ResourceManager.GetString("_1474", resourceCulture);
            }
        }
        
        internal static string _1475 {
            get {
                return ResourceManager.GetString("_1475", resourceCulture);
            }
        }
        
        internal static string _1476 {
            get {
                return ResourceManager.GetString("_1476", resourceCulture);
            }
        }
        
        internal static string _1477 {
            get {
                return ResourceManager.GetString("_1477", resourceCulture);
            }
        }
        
        internal static string _1478 {
            get {
                return ResourceManager.GetString("_1478", resourceCulture);
            }
        }
        
        internal static string _1479 {
            get {
                return ResourceManager.GetString("_1479", resourceCulture);
            }
        }
        
        internal static string _148 {
            get {
                return ResourceManager.GetString("_148", resourceCulture);
            }
        }
        
        internal static string _1480 {
            get {
                return ResourceManager.GetString("_1480", resourceCulture);
            }
        }
        
        internal static string _1481 {
            get {
                return ResourceManager.GetString("_1481", resourceCulture);
            }
        }
        
        internal static string _1482 {
            get {
                return ResourceManager.GetString("_1482", resourceCulture);
            }
        }
        
        internal static string _1483 {
            get {
                return ResourceManager.GetString("_1483", resourceCulture);
            }
        }
        
        internal static string _1484 {
            get {
                return ResourceManager.GetString("_1484", resourceCulture);
            }
        }
        
        internal static string _1485 {
            get {
                return ResourceManager.GetString("_1485", resourceCulture);
            }
        }
        
        internal static string _1486 {
            get {
                return ResourceManager.GetString("_1486", resourceCulture);
            }
        }
        
        internal static string _1487 {
            get {
                return ResourceManager.GetString("_1487", resourceCulture);
            }
        }
        
        internal static string _1488 {
            get {
                return ResourceManager.GetString("_1488", resourceCulture);
            }
        }
        
        internal static string _1489 {
            get {
                return ResourceManager.GetString("_1489", resourceCulture);
            }
        }
        
        internal static string _149 {
            get {
                return ResourceManager.GetString("_149", resourceCulture);
            }
        }
        
        internal static string _1490 {
            get {
                return ResourceManager.GetString("_1490", resourceCulture);
            }
        }
        
        internal static string _1491 {
            get {
                return ResourceManager.GetString("_1491", resourceCulture);
            }
        }
        
        internal static string _1492 {
            get {
                return ResourceManager.GetString("_1492", resourceCulture);
            }
        }
        
        internal static string _1493 {
            get {
                return ResourceManager.GetString("_1493", resourceCulture);
            }
        }
        
        internal static string _1494 {
            get {
                return ResourceManager.GetString("_1494", resourceCulture);
            }
        }
        
        internal static string _1495 {
            get {
                return ResourceManager.GetString("_1495", resourceCulture);
            }
        }
        
        internal static string _1496 {
            get {
                return ResourceManager.GetString("_1496", resourceCulture);
            }
        }
        
        internal static string _1497 {
            get {
                return ResourceManager.GetString("_1497", resourceCulture);
            }
        }
        
        internal static string _1498 {
            get {
                return ResourceManager.GetString("_1498", resourceCulture);
            }
        }
        
        internal static string _1499 {
            get {
                return ResourceManager.GetString("_1499", resourceCulture);
            }
        }
        
        internal static string _15 {
            get {
                return ResourceManager.GetString("_15", resourceCulture);
            }
        }
        
        internal static string _150 {
            get {
                return ResourceManager.GetString("_150", resourceCulture);
            }
        }
        
        internal static string _1500 {
            get {
                return ResourceManager.GetString("_1500", resourceCulture);
            }
        }
        
        internal static string _1501 {
            get {
                return ResourceManager.GetString("_1501", resourceCulture);
            }
        }
        
        internal static string _1502 {
            get {
                return ResourceManager.GetString("_1502", resourceCulture);
            }
        }
        
        internal static string _1503 {
            get {
                return ResourceManager.GetString("_1503", resourceCulture);
            }
        }
        
        internal static string _1504 {
            get {
                return ResourceManager.GetString("_1504", resourceCulture);
            }
        }
        
        internal static string _1505 {
            get {
                return ResourceManager.GetString("_1505", resourceCulture);
            }
        }
        
        internal static string _1506 {
            get {
                return ResourceManager.GetString("_1506", resourceCulture);
            }
        }
        
        internal static string _1507 {
            get {
                return ResourceManager.GetString("_1507", resourceCulture);
            }
        }
        
        internal static string _1508 {
            get {
                return ResourceManager.GetString("_1508", resourceCulture);
            }
        }
        
        internal static string _1509 {
            get {
                return ResourceManager.GetString("_1509", resourceCulture);
            }
        }
        
        internal static string _151 {
            get {
                return ResourceManager.GetString("_151", resourceCulture);
            }
        }
        
        internal static string _1510 {
            get {
                return ResourceManager.GetString("_1510", resourceCulture);
            }
        }
        
        internal static string _1511 {
            get {
                return ResourceManager.GetString("_1511", resourceCulture);
            }
        }
        
        internal static string _1512 {
            get {
                return ResourceManager.GetString("_1512", resourceCulture);
            }
        }
        
        internal static string _1513 {
            get {
                return ResourceManager.GetString("_1513", resourceCulture);
            }
        }
        
        internal static string _1514 {
            get {
                return ResourceManager.GetString("_1514", resourceCulture);
            }
        }
        
        internal static string _1515 {
            get {
                return ResourceManager.GetString("_1515", resourceCulture);
            }
        }
        
        internal static string _1516 {
            get {
                return ResourceManager.GetString("_1516", resourceCulture);
            }
        }
        
        internal static string _1517 {
            get {
                return ResourceManager.GetString("_1517", resourceCulture);
            }
        }
        
        internal static string _1518 {
            get {
                return ResourceManager.GetString("_1518", resourceCulture);
            }
        }
        
        internal static string _1519 {
            get {
                return ResourceManager.GetString("_1519", resourceCulture);
            }
        }
        
        internal static string _152 {
            get {
                return ResourceManager.GetString("_152", resourceCulture);
            }
        }
        
        internal static string _1520 {
            get {
                return ResourceManager.GetString("_1520", resourceCulture);
            }
        }
        
        internal static string _1521 {
            get {
                return ResourceManager.GetString("_1521", resourceCulture);
            }
        }
        
        internal static string _1522 {
            get {
                return ResourceManager.GetString("_1522", resourceCulture);
            }
        }
        
        internal static string _1523 {
            get {
                return ResourceManager.GetString("_1523", resourceCulture);
            }
        }
        
        internal static string _1524 {
            get {
                return ResourceManager.GetString("_1524", resourceCulture);
            }
        }
        
        internal static string _1525 {
            get {
                return ResourceManager.GetString("_1525", resourceCulture);
            }
        }
        
        internal static string _1526 {
            get {
                return ResourceManager.GetString("_1526", resourceCulture);
            }
        }
        
        internal static string _1527 {
            get {
                return ResourceManager.GetString("_1527", resourceCulture);
            }
        }
        
        internal static string _1528 {
            get {
                return ResourceManager.GetString("_1528", resourceCulture);
            }
        }
        
        internal static string _1529 {
            get {
                return ResourceManager.GetString("_1529", resourceCulture);
            }
        }
        
        internal static string _153 {
            get {
                return ResourceManager.GetString("_153", resourceCulture);
            }
        }
        
        internal static string _1530 {
            get {
                return ResourceManager.GetString("_1530", resourceCulture);
            }
        }
        
        internal static string _1531 {
            get {
                return ResourceManager.GetString("_1531", resourceCulture);
            }
        }
        
        internal static string _1532 {
            get {
                return ResourceManager.GetString("_1532", resourceCulture);
            }
        }
        
        internal static string _1533 {
            get {
                return ResourceManager.GetString("_1533", resourceCulture);
            }
        }
        
        internal static string _1534 {
            get {
                return ResourceManager.GetString("_1534", resourceCulture);
            }
        }
        
        internal static string _1535 {
            get {
                return ResourceManager.GetString("_1535", resourceCulture);
            }
        }
        
        internal static string _1536 {
            get {
                return ResourceManager.GetString("_1536", resourceCulture);
            }
        }
        
        internal static string _1537 {
            get {
                return ResourceManager.GetString("_1537", resourceCulture);
            }
        }
        
        internal static string _1538 {
            get {
                return ResourceManager.GetString("_1538", resourceCulture);
            }
        }
        
        internal static string _1539 {
            get {
                return ResourceManager.GetString("_1539", resourceCulture);
            }
        }
        
        internal static string _154 {
            get {
                return ResourceManager.GetString("_154", resourceCulture);
            }
        }
        
        internal static string _1540 {
            get {
                return ResourceManager.GetString("_1540", resourceCulture);
            }
        }
        
        internal static string _1541 {
            get {
                return ResourceManager.GetString("_1541", resourceCulture);
            }
        }
        
        internal static string _1542 {
            get {
                return ResourceManager.GetString("_1542", resourceCulture);
            }
        }
        
        internal static string _1543 {
            get {
                return ResourceManager.GetString("_1543", resourceCulture);
            }
        }
        
        internal static string _1544 {
            get {
                return ResourceManager.GetString("_1544", resourceCulture);
            }
        }
        
        internal static string _1545 {
            get {
                return ResourceManager.GetString("_1545", resourceCulture);
            }
        }
        
        internal static string _1546 {
            get {
                return ResourceManager.GetString("_1546", resourceCulture);
            }
        }
        
        internal static string _1547 {
            get {
                return ResourceManager.GetString("_1547", resourceCulture);
            }
        }
        
        internal static string _1548 {
            get {
                return ResourceManager.GetString("_1548", resourceCulture);
            }
        }
        
        internal static string _1549 {
            get {
                return ResourceManager.GetString("_1549", resourceCulture);
            }
        }
        
        internal static string _155 {
            get {
                return ResourceManager.GetString("_155", resourceCulture);
            }
        }
        
        internal static string _1550 {
            get {
                return ResourceManager.GetString("_1550", resourceCulture);
            }
        }
        
        internal static string _1551 {
            get {
                return ResourceManager.GetString("_1551", resourceCulture);
            }
        }
        
        internal static string _1552 {
            get {
                return ResourceManager.GetString("_1552", resourceCulture);
            }
        }
        
        internal static string _1553 {
            get {
                return ResourceManager.GetString("_1553", resourceCulture);
            }
        }
        
        internal static string _1554 {
            get {
                return ResourceManager.GetString("_1554", resourceCulture);
            }
        }
        
        internal static string _1555 {
            get {
                return ResourceManager.GetString("_1555", resourceCulture);
            }
        }
        
        internal static string _1556 {
            get {
                return ResourceManager.GetString("_1556", resourceCulture);
            }
        }
        
        internal static string _1557 {
            get {
                return ResourceManager.GetString("_1557", resourceCulture);
            }
        }
        
        internal static string _1558 {
            get {
                return ResourceManager.GetString("_1558", resourceCulture);
            }
        }
        
        internal static string _1559 {
            get {
                return ResourceManager.GetString("_1559", resourceCulture);
            }
        }
        
        internal static string _156 {
            get {
                return ResourceManager.GetString("_156", resourceCulture);
            }
        }
        
        internal static string _1560 {
            get {
                return ResourceManager.GetString("_1560", resourceCulture);
            }
        }
        
        internal static string _1561 {
            get {
                return ResourceManager.GetString("_1561", resourceCulture);
            }
        }
        
        internal static string _1562 {
            get {
                return ResourceManager.GetString("_1562", resourceCulture);
            }
        }
        
        internal static string _1563 {
            get {
                return ResourceManager.GetString("_1563", resourceCulture);
            }
        }
        
        internal static string _1564 {
            get {
                return ResourceManager.GetString("_1564", resourceCulture);
            }
        }
        
        internal static string _1565 {
            get {
                return ResourceManager.GetString("_1565", resourceCulture);
            }
        }
        
        internal static string _1566 {
            get {
                return ResourceManager.GetString("_1566", resourceCulture);
            }
        }
        
        internal static string _1567 {
            get {
                return ResourceManager.GetString("_1567", resourceCulture);
            }
        }
        
        internal static string _1568 {
            get {
                return ResourceManager.GetString("_1568", resourceCulture);
            }
        }
        
        internal static string _1569 {
            get {
                return ResourceManager.GetString("_1569", resourceCulture);
            }
        }
        
        internal static string _157 {
            get {
                return ResourceManager.GetString("_157", resourceCulture);
            }
        }
        
        internal static string _1570 {
            get {
                return ResourceManager.GetString("_1570", resourceCulture);
            }
        }
        
        internal static string _1571 {
            get {
                return ResourceManager.GetString("_1571", resourceCulture);
            }
        }
        
        internal static string _1572 {
            get {
                return ResourceManager.GetString("_1572", resourceCulture);
            }
        }
        
        internal static string _1573 {
            get {
                return ResourceManager.GetString("_1573", resourceCulture);
            }
        }
        
        internal static string _1574 {
            get {
                return ResourceManager.GetString("_1574", resourceCulture);
            }
        }
        
        internal static string _1575 {
            get {
                return ResourceManager.GetString("_1575", resourceCulture);
            }
        }
        
        internal static string _1576 {
            get {
                return ResourceManager.GetString("_1576", resourceCulture);
            }
        }
        
        internal static string _1577 {
            get {
                return ResourceManager.GetString("_1577", resourceCulture);
            }
        }
        
        internal static string _1578 {
            get {
                return ResourceManager.GetString("_1578", resourceCulture);
            }
        }
        
        internal static string _1579 {
            get {
                return ResourceManager.GetString("_1579", resourceCulture);
            }
        }
        
        internal static string _158 {
            get {
                return ResourceManager.GetString("_158", resourceCulture);
            }
        }
        
        internal static string _1580 {
            get {
                return ResourceManager.GetString("_1580", resourceCulture);
            }
        }
        
        internal static string _1581 {
            get {
                return ResourceManager.GetString("_1581", resourceCulture);
            }
        }
        
        internal static string _1582 {
            get {
                return ResourceManager.GetString("_1582", resourceCulture);
            }
        }
        
        internal static string _1583 {
            get {
                return ResourceManager.GetString("_1583", resourceCulture);
            }
        }
        
        internal static string _159 {
            get {
                return ResourceManager.GetString("_159", resourceCulture);
            }
        }
        
        internal static string _16 {
            get {
                return ResourceManager.GetString("_16", resourceCulture);
            }
        }
        
        internal static string _160 {
            get {
                return ResourceManager.GetString("_160", resourceCulture);
            }
        }
        
        internal static string _161 {
            get {
                return ResourceManager.GetString("_161", resourceCulture);
            }
        }
        
        internal static string _162 {
            get {
                return ResourceManager.GetString("_162", resourceCulture);
            }
        }
        
        internal static string _163 {
            get {
                return ResourceManager.GetString("_163", resourceCulture);
            }
        }
        
        internal static string _164 {
            get {
                return ResourceManager.GetString("_164", resourceCulture);
            }
        }
        
        internal static string _165 {
            get {
                return ResourceManager.GetString("_165", resourceCulture);
            }
        }
        
        internal static string _166 {
            get {
                return ResourceManager.GetString("_166", resourceCulture);
            }
        }
        
        internal static string _167 {
            get {
                return ResourceManager.GetString("_167", resourceCulture);
            }
        }
        
        internal static string _168 {
            get {
                return ResourceManager.GetString("_168", resourceCulture);
            }
        }
        
        internal static string _169 {
            get {
                return ResourceManager.GetString("_169", resourceCulture);
            }
        }
        
        internal static string _17 {
            get {
                return ResourceManager.GetString("_17", resourceCulture);
            }
        }
        
        internal static string _170 {
            get {
                return ResourceManager.GetString("_170", resourceCulture);
            }
        }
        
        internal static string _171 {
            get {
                return ResourceManager.GetString("_171", resourceCulture);
            }
        }
        
        internal static string _172 {
            get {
                return ResourceManager.GetString("_172", resourceCulture);
            }
        }
        
        internal static string _173 {
            get {
                return ResourceManager.GetString("_173", resourceCulture);
            }
        }
        
        internal static string _174 {
            get {
                return ResourceManager.GetString("_174", resourceCulture);
            }
        }
        
        internal static string _175 {
            get {
                return ResourceManager.GetString("_175", resourceCulture);
            }
        }
        
        internal static string _176 {
            get {
                return ResourceManager.GetString("_176", resourceCulture);
            }
        }
        
        internal static string _177 {
            get {
                return ResourceManager.GetString("_177", resourceCulture);
            }
        }
        
        internal static string _178 {
            get {
                return ResourceManager.GetString("_178", resourceCulture);
            }
        }
        
        internal static string _179 {
            get {
                return ResourceManager.GetString("_179", resourceCulture);
            }
        }
        
        internal static string _18 {
            get {
                return ResourceManager.GetString("_18", resourceCulture);
            }
        }
        
        internal static string _180 {
            get {
                return ResourceManager.GetString("_180", resourceCulture);
            }
        }
        
        internal static string _181 {
            get {
                return ResourceManager.GetString("_181", resourceCulture);
            }
        }
        
        internal static string _182 {
            get {
                return ResourceManager.GetString("_182", resourceCulture);
            }
        }
        
        internal static string _183 {
            get {
                return ResourceManager.GetString("_183", resourceCulture);
            }
        }
        
        internal static string _184 {
            get {
                return ResourceManager.GetString("_184", resourceCulture);
            }
        }
        
        internal static string _185 {
            get {
                return ResourceManager.GetString("_185", resourceCulture);
            }
        }
        
        internal static string _186 {
            get {
                return ResourceManager.GetString("_186", resourceCulture);
            }
        }
        
        internal static string _187 {
            get {
                return ResourceManager.GetString("_187", resourceCulture);
            }
        }
        
        internal static string _188 {
            get {
                return ResourceManager.GetString("_188", resourceCulture);
            }
        }
        
        internal static string _189 {
            get {
                return ResourceManager.GetString("_189", resourceCulture);
            }
        }
        
        internal static string _19 {
            get {
                return ResourceManager.GetString("_19", resourceCulture);
            }
        }
        
        internal static string _190 {
            get {
                return ResourceManager.GetString("_190", resourceCulture);
            }
        }
        
        internal static string _191 {
            get {
                return ResourceManager.GetString("_191", resourceCulture);
            }
        }
        
        internal static string _192 {
            get {
                return ResourceManager.GetString("_192", resourceCulture);
            }
        }
        
        internal static string _193 {
            get {
                return ResourceManager.GetString("_193", resourceCulture);
            }
        }
        
        internal static string _194 {
            get {
                return ResourceManager.GetString("_194", resourceCulture);
            }
        }
        
        internal static string _195 {
            get {
                return ResourceManager.GetString("_195", resourceCulture);
            }
        }
        
        internal static string _196 {
            get {
                return ResourceManager.GetString("_196", resourceCulture);
            }
        }
        
        internal static string _197 {
            get {
                return ResourceManager.GetString("_197", resourceCulture);
            }
        }
        
        internal static string _198 {
            get {
                return ResourceManager.GetString("_198", resourceCulture);
            }
        }
        
        internal static string _199 {
            get {
                return ResourceManager.GetString("_199", resourceCulture);
            }
        }
        
        internal static string _2 {
            get {
                return ResourceManager.GetString("_2", resourceCulture);
            }
        }
        
        internal static string _20 {
            get {
                return ResourceManager.GetString("_20", resourceCulture);
            }
        }
        
        internal static string _200 {
            get {
                return ResourceManager.GetString("_200", resourceCulture);
            }
        }
        
        internal static string _201 {
            get {
                return ResourceManager.GetString("_201", resourceCulture);
            }
        }
        
        internal static string _202 {
            get {
                return ResourceManager.GetString("_202", resourceCulture);
            }
        }
        
        internal static string _203 {
            get {
                return ResourceManager.GetString("_203", resourceCulture);
            }
        }
        
        internal static string _204 {
            get {
                return ResourceManager.GetString("_204", resourceCulture);
            }
        }
        
        internal static string _205 {
            get {
                return ResourceManager.GetString("_205", resourceCulture);
            }
        }
        
        internal static string _206 {
            get {
                return ResourceManager.GetString("_206", resourceCulture);
            }
        }
        
        internal static string _207 {
            get {
                return ResourceManager.GetString("_207", resourceCulture);
            }
        }
        
        internal static string _208 {
            get {
                return ResourceManager.GetString("_208", resourceCulture);
            }
        }
        
        internal static string _209 {
            get {
                return ResourceManager.GetString("_209", resourceCulture);
            }
        }
        
        internal static string _21 {
            get {
                return ResourceManager.GetString("_21", resourceCulture);
            }
        }
        
        internal static string _210 {
            get {
                return ResourceManager.GetString("_210", resourceCulture);
            }
        }
        
        internal static string _211 {
            get {
                return ResourceManager.GetString("_211", resourceCulture);
            }
        }
        
        internal static string _212 {
            get {
                return ResourceManager.GetString("_212", resourceCulture);
            }
        }
        
        internal static string _213 {
            get {
                return ResourceManager.GetString("_213", resourceCulture);
            }
        }
        
        internal static string _214 {
            get {
                return ResourceManager.GetString("_214", resourceCulture);
            }
        }
        
        internal static string _215 {
            get {
                return ResourceManager.GetString("_215", resourceCulture);
            }
        }
        
        internal static string _216 {
            get {
                return ResourceManager.GetString("_216", resourceCulture);
            }
        }
        
        internal static string _217 {
            get {
                return ResourceManager.GetString("_217", resourceCulture);
            }
        }
        
        internal static string _218 {
            get {
                return ResourceManager.GetString("_218", resourceCulture);
            }
        }
        
        internal static string _219 {
            get {
                return ResourceManager.GetString("_219", resourceCulture);
            }
        }
        
        internal static string _22 {
            get {
                return ResourceManager.GetString("_22", resourceCulture);
            }
        }
        
        internal static string _220 {
            get {
                return ResourceManager.GetString("_220", resourceCulture);
            }
        }
        
        internal static string _221 {
            get {
                return ResourceManager.GetString("_221", resourceCulture);
            }
        }
        
        internal static string _222 {
            get {
                return ResourceManager.GetString("_222", resourceCulture);
            }
        }
        
        internal static string _223 {
            get {
                return ResourceManager.GetString("_223", resourceCulture);
            }
        }
        
        internal static string _224 {
            get {
                return ResourceManager.GetString("_224", resourceCulture);
            }
        }
        
        internal static string _225 {
            get {
                return ResourceManager.GetString("_225", resourceCulture);
            }
        }
        
        internal static string _226 {
            get {
                return ResourceManager.GetString("_226", resourceCulture);
            }
        }
        
        internal static string _228 {
            get {
                return ResourceManager.GetString("_228", resourceCulture);
            }
        }
        
        internal static string _229 {
            get {
                return ResourceManager.GetString("_229", resourceCulture);
            }
        }
        
        internal static string _23 {
            get {
                return ResourceManager.GetString("_23", resourceCulture);
            }
        }
        
        internal static string _230 {
            get {
                return ResourceManager.GetString("_230", resourceCulture);
            }
        }
        
        internal static string _231 {
            get {
                return ResourceManager.GetString("_231", resourceCulture);
            }
        }
        
        internal static string _232 {
            get {
                return ResourceManager.GetString("_232", resourceCulture);
            }
        }
        
        internal static string _233 {
            get {
                return ResourceManager.GetString("_233", resourceCulture);
            }
        }
        
        internal static string _234 {
            get {
                return ResourceManager.GetString("_234", resourceCulture);
            }
        }
        
        internal static string _235 {
            get {
                return ResourceManager.GetString("_235", resourceCulture);
            }
        }
        
        internal static string _236 {
            get {
                return ResourceManager.GetString("_236", resourceCulture);
            }
        }
        
        internal static string _237 {
            get {
                return ResourceManager.GetString("_237", resourceCulture);
            }
        }
        
        internal static string _238 {
            get {
                return ResourceManager.GetString("_238", resourceCulture);
            }
        }
        
        internal static string _239 {
            get {
                return ResourceManager.GetString("_239", resourceCulture);
            }
        }
        
        internal static string _24 {
            get {
                return ResourceManager.GetString("_24", resourceCulture);
            }
        }
        
        internal static string _240 {
            get {
                return ResourceManager.GetString("_240", resourceCulture);
            }
        }
        
        internal static string _241 {
            get {
                return ResourceManager.GetString("_241", resourceCulture);
            }
        }
        
        internal static string _242 {
            get {
                return ResourceManager.GetString("_242", resourceCulture);
            }
        }
        
        internal static string _243 {
            get {
                return ResourceManager.GetString("_243", resourceCulture);
            }
        }
        
        internal static string _244 {
            get {
                return ResourceManager.GetString("_244", resourceCulture);
            }
        }
        
        internal static string _245 {
            get {
                return ResourceManager.GetString("_245", resourceCulture);
            }
        }
        
        internal static string _246 {
            get {
                return ResourceManager.GetString("_246", resourceCulture);
            }
        }
        
        internal static string _247 {
            get {
                return ResourceManager.GetString("_247", resourceCulture);
            }
        }
        
        internal static string _248 {
            get {
                return ResourceManager.GetString("_248", resourceCulture);
            }
        }
        
        internal static string _249 {
            get {
                return ResourceManager.GetString("_249", resourceCulture);
            }
        }
        
        internal static string _25 {
            get {
                return ResourceManager.GetString("_25", resourceCulture);
            }
        }
        
        internal static string _250 {
            get {
                return ResourceManager.GetString("_250", resourceCulture);
            }
        }
        
        internal static string _251 {
            get {
                return ResourceManager.GetString("_251", resourceCulture);
            }
        }
        
        internal static string _252 {
            get {
                return ResourceManager.GetString("_252", resourceCulture);
            }
        }
        
        internal static string _253 {
            get {
                return ResourceManager.GetString("_253", resourceCulture);
            }
        }
        
        internal static string _254 {
            get {
                return ResourceManager.GetString("_254", resourceCulture);
            }
        }
        
        internal static string _255 {
            get {
                return ResourceManager.GetString("_255", resourceCulture);
            }
        }
        
        internal static string _256 {
            get {
                return ResourceManager.GetString("_256", resourceCulture);
            }
        }
        
        internal static string _257 {
            get {
                return ResourceManager.GetString("_257", resourceCulture);
            }
        }
        
        internal static string _258 {
            get {
                return ResourceManager.GetString("_258", resourceCulture);
            }
        }
        
        internal static string _259 {
            get {
                return ResourceManager.GetString("_259", resourceCulture);
            }
        }
        
        internal static string _26 {
            get {
                return ResourceManager.GetString("_26", resourceCulture);
            }
        }
        
        internal static string _260 {
            get {
                return ResourceManager.GetString("_260", resourceCulture);
            }
        }
        
        internal static string _261 {
            get {
                return ResourceManager.GetString("_261", resourceCulture);
            }
        }
        
        internal static string _262 {
            get {
                return ResourceManager.GetString("_262", resourceCulture);
            }
        }
        
        internal static string _263 {
            get {
                return ResourceManager.GetString("_263", resourceCulture);
            }
        }
        
        internal static string _264 {
            get {
                return ResourceManager.GetString("_264", resourceCulture);
            }
        }
        
        internal static string _265 {
            get {
                return ResourceManager.GetString("_265", resourceCulture);
            }
        }
        
        internal static string _266 {
            get {
                return ResourceManager.GetString("_266", resourceCulture);
            }
        }
        
        internal static string _267 {
            get {
                return ResourceManager.GetString("_267", resourceCulture);
            }
        }
        
        internal static string _268 {
            get {
                return ResourceManager.GetString("_268", resourceCulture);
            }
        }
        
        internal static string _269 {
            get {
                return ResourceManager.GetString("_269", resourceCulture);
            }
        }
        
        internal static string _27 {
            get {
                return ResourceManager.GetString("_27", resourceCulture);
            }
        }
        
        internal static string _270 {
            get {
                return ResourceManager.GetString("_270", resourceCulture);
            }
        }
        
        internal static string _271 {
            get {
                return ResourceManager.GetString("_271", resourceCulture);
            }
        }
        
        internal static string _272 {
            get {
                return ResourceManager.GetString("_272", resourceCulture);
            }
        }
        
        internal static string _273 {
            get {
                return ResourceManager.GetString("_273", resourceCulture);
            }
        }
        
        internal static string _274 {
            get {
                return ResourceManager.GetString("_274", resourceCulture);
            }
        }
        
        internal static string _275 {
            get {
                return ResourceManager.GetString("_275", resourceCulture);
            }
        }
        
        internal static string _276 {
            get {
                return ResourceManager.GetString("_276", resourceCulture);
            }
        }
        
        internal static string _277 {
            get {
                return ResourceManager.GetString("_277", resourceCulture);
            }
        }
        
        internal static string _278 {
            get {
                return ResourceManager.GetString("_278", resourceCulture);
            }
        }
        
        internal static string _279 {
            get {
                return ResourceManager.GetString("_279", resourceCulture);
            }
        }
        
        internal static string _28 {
            get {
                return ResourceManager.GetString("_28", resourceCulture);
            }
        }
        
        internal static string _280 {
            get {
                return ResourceManager.GetString("_280", resourceCulture);
            }
        }
        
        internal static string _281 {
            get {
                return ResourceManager.GetString("_281", resourceCulture);
            }
        }
        
        internal static string _282 {
            get {
                return ResourceManager.GetString("_282", resourceCulture);
            }
        }
        
        internal static string _283 {
            get {
                return ResourceManager.GetString("_283", resourceCulture);
            }
        }
        
        internal static string _284 {
            get {
                return ResourceManager.GetString("_284", resourceCulture);
            }
        }
        
        internal static string _285 {
            get {
                return ResourceManager.GetString("_285", resourceCulture);
            }
        }
        
        internal static string _286 {
            get {
                return ResourceManager.GetString("_286", resourceCulture);
            }
        }
        
        internal static string _287 {
            get {
                return ResourceManager.GetString("_287", resourceCulture);
            }
        }
        
        internal static string _288 {
            get {
                return ResourceManager.GetString("_288", resourceCulture);
            }
        }
        
        internal static string _289 {
            get {
                return ResourceManager.GetString("_289", resourceCulture);
            }
        }
        
        internal static string _29 {
            get {
                return ResourceManager.GetString("_29", resourceCulture);
            }
        }
        
        internal static string _290 {
            get {
                return ResourceManager.GetString("_290", resourceCulture);
            }
        }
        
        internal static string _291 {
            get {
                return ResourceManager.GetString("_291", resourceCulture);
            }
        }
        
        internal static string _292 {
            get {
                return ResourceManager.GetString("_292", resourceCulture);
            }
        }
        
        internal static string _293 {
            get {
                return ResourceManager.GetString("_293", resourceCulture);
            }
        }
        
        internal static string _294 {
            get {
                return ResourceManager.GetString("_294", resourceCulture);
            }
        }
        
        internal static string _295 {
            get {
                return ResourceManager.GetString("_295", resourceCulture);
            }
        }
        
        internal static string _296 {
            get {
                return ResourceManager.GetString("_296", resourceCulture);
            }
        }
        
        internal static string _297 {
            get {
                return ResourceManager.GetString("_297", resourceCulture);
            }
        }
        
        internal static string _298 {
            get {
                return ResourceManager.GetString("_298", resourceCulture);
            }
        }
        
        internal static string _299 {
            get {
                return ResourceManager.GetString("_299", resourceCulture);
            }
        }
        
        internal static string _3 {
            get {
                return ResourceManager.GetString("_3", resourceCulture);
            }
        }
        
        internal static string _30 {
            get {
                return ResourceManager.GetString("_30", resourceCulture);
            }
        }
        
        internal static string _300 {
            get {
                return ResourceManager.GetString("_300", resourceCulture);
            }
        }
    }
}
